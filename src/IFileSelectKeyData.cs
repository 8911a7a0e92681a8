namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="IFileSelectView"/> で使用するKeyデータのプロパティを所有するインターフェース
    /// </summary>
    public interface IFileSelectKeyData
    {
        /// <summary>
        /// FileSelectViewのKey
        /// </summary>
        string FileSelectMenuViewKey { get; }

        /// <summary>
        /// FileSelectDialogViewのKey
        /// </summary>
        string FileSelectDialogViewKey { get; }

        #region ダイアログで使用するKey

        /// <summary>
        /// 削除確認メッセージに使用するKey
        /// </summary>
        string FileDeleteMessageEntryKey { get; }

        /// <summary>
        /// 削除ボタンテキストKey
        /// </summary>
        string FileDeleteButtonTextEntryKey { get; }

        /// <summary>
        /// キャンセルボタンテキストKey
        /// </summary>
        string FileCancelButtonTextEntryKey { get; }

        /// <summary>
        /// 新規ゲーム確認メッセージに使用するKey
        /// </summary>
        string FileNewGameMessageEntryKey { get; }

        /// <summary>
        /// 新規ゲーム確認に使用するYesボタンの説明テキストKey
        /// </summary>
        string FileNewGameYesButtonTextEntryKey { get; }

        /// <summary>
        /// 新規ゲーム確認に使用するNoボタンの説明テキストKey
        /// </summary>
        string FileNewGameNoButtonTextEntryKey { get; }

        /// <summary>
        /// 難易度選択メニューに使用するKey
        /// </summary>
        string DifficultyMenuViewKey { get; }

        #endregion
    }
}
