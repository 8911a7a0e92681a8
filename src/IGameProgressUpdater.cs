namespace Gardador.SBW
{
    /// <summary>
    /// ゲームの進行状況を更新するインターフェース
    /// </summary>
    public interface IGameProgressUpdater
    {
        /// <summary>
        /// 進行状況を更新
        /// </summary>
        void Update();
    }
}
