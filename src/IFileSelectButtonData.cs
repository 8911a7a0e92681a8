namespace Gardador.SBW
{
    /// <summary>
    /// ファイル選択用ボタンデータインターフェイス
    /// </summary>
    public interface IFileSelectButtonData
    {
        /// <summary>
        /// ワールド用ラベルテキストキーを探して返す
        /// </summary>
        /// <param name="worldType">ワールドタイプ</param>
        /// <returns>ラベルテキストキー</returns>
        string FindWorldLabelTextKey(FileSelectWorldType worldType);

        /// <summary>
        /// ファイル数テキストキーを探して返す
        /// </summary>
        /// <returns>テキストキー</returns>
        string FindFileNumberTextKey();

        /// <summary>
        /// ステージ数テキストキーを探して返す
        /// </summary>
        /// <returns>テキストキー</returns>
        string FindStageNumberTextKey();
    }
}
