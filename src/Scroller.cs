/*
 * Converts a button index into ScrollRect normalized positions, keeping a window of visible
 * columns and rows that moves only when the target leaves it. Initialize sets the step size and
 * visible counts, ResetPreviousIndex sets the remembered window start, and each ScrollTo updates
 * that start before jumping or tweening with DOTween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class Scroller
    {
        private ScrollRect scrollRect;
        private Vector2 contentSize;
        private Vector2Int viewCount;

        private Tweener tweener;

        /// <summary>
        /// First visible column and row from the last call; each GetNormalizedPosition call
        /// overwrites them.
        /// </summary>
        private int previousLeftColumnIndex;
        private int previousTopRowIndex;


        public void Initialize(ScrollRect scrollRect, Vector2 contentSize, Vector2Int viewCount)
        {
            this.scrollRect = scrollRect;
            this.contentSize = contentSize;
            this.viewCount = viewCount;
        }


        public void ResetPreviousIndex(bool isTopLeft)
        {
            previousLeftColumnIndex = isTopLeft ? 0 : int.MaxValue;
            previousTopRowIndex = isTopLeft ? 0 : int.MaxValue;
        }

        public void ScrollTo(int index, int contentCount, float duration, int offset)
        {
            Vector2 normalizedPosition = GetNormalizedPosition(index, contentCount, offset);
            tweener?.Pause();
            // Kill(true) completes the running tween first, so a new scroll starts from where the
            // old one would have ended.
            tweener?.Kill(true);

            if (Mathf.Approximately(duration, 0f))
            {
                scrollRect.horizontalNormalizedPosition = normalizedPosition.x;
                scrollRect.verticalNormalizedPosition = normalizedPosition.y;
                return;
            }

            // SetUpdate(true) makes the tween ignore Time.timeScale.
            tweener = scrollRect.DONormalizedPos(normalizedPosition, duration).SetUpdate(true);
        }

        public void ScrollEnd()
        {
            Utility.KillTween(ref tweener, false);
        }


        private Vector2 GetNormalizedPosition(
            int index, int contentCount, int offset)
        {
            Vector2 result = Vector2.zero;
            result.x = GetHorizontalNormalizedPosition(index, contentCount, offset);
            result.y = GetVerticalNormalizedPosition(index, contentCount, offset);
            return result;
        }


        private float GetHorizontalNormalizedPosition(
            int index, int contentCount,  int offset)
        {
            int columnIndex = index / viewCount.y;
            int columnCount = Mathf.CeilToInt((float)contentCount / (float)viewCount.y);

            int result = previousLeftColumnIndex;

            // The window moves only when the target column comes within offset of either edge or
            // passes it. With viewCount.x 4, offset 1 and start 0, columns 1 to 2 keep the start;
            // column 3 moves it to 3 - 4 + 1 + 1 = 1, and with 10 columns the position is 1/6.
            if (columnIndex < previousLeftColumnIndex + offset)
            {
                result = columnIndex - offset;
            }
            else if (columnIndex > previousLeftColumnIndex + viewCount.x - 1 - offset)
            {
                result = columnIndex - viewCount.x + 1 + offset;
            }
            previousLeftColumnIndex = result;

            // スクロール位置(px)
            float scrollValue = contentSize.x * result;
            // スクロール位置の全体サイズ(px)
            float valueMax = contentSize.x * (columnCount - viewCount.x);
            // A negative start, reached near the first column with a nonzero offset, clamps to 0.
            return Mathf.Clamp01(scrollValue / valueMax);
        }

        private float GetVerticalNormalizedPosition(
            int index, int contentCount, int offset)
        {
            int rowIndex = index / viewCount.x;
            int rowCount = Mathf.CeilToInt((float)contentCount / (float)viewCount.x);

            int result = previousTopRowIndex;
            if (rowIndex < previousTopRowIndex + offset)
            {
                result = rowIndex - offset;
            }
            else if (rowIndex > previousTopRowIndex + viewCount.y - 1 - offset)
            {
                result = rowIndex - viewCount.y + 1 + offset;
            }
            previousTopRowIndex = result;

            // スクロール位置(px)
            float scrollValue = contentSize.y * result;
            // スクロール位置の全体サイズ(px)
            float valueMax = contentSize.y * (rowCount - viewCount.y);
            float value = scrollValue / valueMax;
            // ScrollRect's vertical position is 1 at the top, so the ratio is inverted.
            return Mathf.Clamp01(1 - value);
        }
    }
}
