namespace Gardador.SBW
{
    /// <summary>
    /// MainPageContainerに登録するためのKeyデータのプロパティを所有するインターフェース
    /// </summary>
    public interface IMainContainerKeyData
    {
        /// <summary>
        /// 画面遷移に使用している PageContainer に登録する key
        /// </summary>
        string MainPageContainerKey { get; }

        /// <summary>
        /// モーダル表示に使用している ModalContainer に登録する key
        /// </summary>
        string MainModalContainerKey { get; }
    }
}
