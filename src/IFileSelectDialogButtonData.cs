using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// ファイル選択ダイアログボタンデータインターフェイス
    /// </summary>
    public interface IFileSelectDialogButtonData
    {
        /// <summary>
        /// 表示対象のファイル選択ダイアログ内ボタンのリスト
        /// </summary>
        IReadOnlyList<FileSelectDialogButtonType> ShowFileSelectDialogButtonTypeList { get; }

        /// <summary>
        /// ラベルテキストキーを探して返す
        /// </summary>
        /// <param name="type">ボタンタイプ</param>
        /// <returns>ラベルテキストキー</returns>
        string FindLabelTextKey(FileSelectDialogButtonType type);
    }
}
