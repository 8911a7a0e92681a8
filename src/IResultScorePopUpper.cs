using UnityEngine;

namespace Gardador.SBW
{

    /// <summary>
    /// Shows a floating score at a world position, with its color picked by player ID.
    /// </summary>
    public interface IResultScorePopUpper
    {
        /// <summary>
        /// スコアをポップアップさせます
        /// </summary>
        /// <param name="worldPosition">ポップアップするワールド位置</param>
        /// <param name="score">スコア</param>
        /// <param name="playerID">プレイヤーのID</param>
        /// <param name="isTopScore">最高得点であれば true</param>
        void PopUp(Vector3 worldPosition, int score, int playerID, bool isTopScore = false);
    }

}
