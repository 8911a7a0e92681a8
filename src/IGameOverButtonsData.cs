using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// Gameoverのボタンデータ
    /// </summary>
    public interface IGameOverButtonsData
    {
        /// <summary>
        /// 表示するGameOverButtonTypeのリスト
        /// </summary>
        IReadOnlyList<GameOverButtonType> ShowGameOverButtonTypeList { get; }

        /// <summary>
        /// GameOverButtonTypeからラベルテキストKeyを取得する
        /// </summary>
        string FindLabelTextKey(GameOverButtonType type);
    }
}
