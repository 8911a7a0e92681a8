namespace Gardador.SBW
{
    /// <summary>
    /// Ingameで使用するポップアップテキスト生成オブジェクトのインターフェース
    /// </summary>
    public interface IIngamePopUpTextSpawner
    {
        /// <summary>
        /// プールしているオブジェクトを取り出す
        /// </summary>
        IngamePopUpText Rent();

        /// <summary>
        /// オブジェクトをプールに戻す
        /// </summary>
        void Return(IngamePopUpText popUpText);
    }
}
