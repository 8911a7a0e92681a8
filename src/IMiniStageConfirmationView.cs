using UnityEngine;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージにいるときのコールバック
    /// </summary>
    public interface IMiniStageConfirmationView
    {
        /// <summary>
        /// ステージコンテナの正面に置かれている看板
        /// </summary>
        void SetTarget(Transform target);

        /// <summary>
        /// ステージ画像を設定する
        /// </summary>
        void SetStageImage(Sprite sprite);

        /// <summary>
        /// ステージ数設定
        /// </summary>
        void SetStageNumText(int value);

        /// <summary>
        /// 配置型アイテムのカウント
        /// </summary>
        void SetPlacementItemIcon(int obtainedCount, int placementCount);

        /// <summary>
        /// ハイスコアを設定する
        /// </summary>
        void SetHiScoreCountText(int value);

        /// <summary>
        /// このビューを表示する
        /// </summary>
        public void Show();

        /// <summary>
        /// このビューを非表示にする
        /// </summary>
        public void Hide();
    }
}
