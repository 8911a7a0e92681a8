namespace Gardador.SBW
{
    /// <summary>
    /// 隠し寿司コインのインタラクト処理を実行するインターフェース
    /// </summary>
    public interface IHiddenSushiCoinPlayerInteractSender
    {
        /// <summary>
        /// インタラクトする
        /// </summary>
        void Interact(int playerNo);
    }
}
