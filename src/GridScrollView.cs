/*
 * Lays out buttons in a grid viewCount.x wide and links each button's four-way navigation to its
 * neighbours, wrapping at every edge whatever IsLooping says. Initialize and CreateButtons both
 * fill the base list, rewire the whole list with SetupButtons, size the cells from the prefab's
 * RectTransform, and give Scroller the cell-plus-spacing step and viewCount.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class GridScrollView : ScrollViewBase
    {   
        [SerializeField]
        private GridLayoutGroup gridLayoutGroup;

        /// <summary>
        /// x is the column count and must be positive, as navigation divides by it; y is the
        /// visible row count.
        /// </summary>
        [SerializeField]
        private Vector2Int viewCount;


        public override void Initialize(GameObject buttonPrefab, System.Collections.Generic.IReadOnlyList<IUIButtonSetter> buttons)
        {
            base.Initialize(buttonPrefab, buttons);

            SetupButtons();

            RectTransform rectTransform = buttonPrefab.GetComponent<RectTransform>();
            gridLayoutGroup.cellSize = rectTransform.sizeDelta;

            Vector2 contentSize = gridLayoutGroup.cellSize + gridLayoutGroup.spacing;

            Scroller.Initialize(ScrollRect, contentSize, viewCount);
            // False stores int.MaxValue as the remembered window start, so with zero scroll offset
            // the next scroll puts its target at the leading edge.
            Scroller.ResetPreviousIndex(false);
        }


        public override System.Collections.Generic.IReadOnlyList<IUIButtonSetter> CreateButtons(IUIButtonSetter buttonPrefab, int buttonCount)
        {
            System.Collections.Generic.IReadOnlyList<IUIButtonSetter> result = base.CreateButtons(buttonPrefab, buttonCount);

            SetupButtons();

            RectTransform rectTransform = buttonPrefab.Transform.GetComponent<RectTransform>();
            gridLayoutGroup.cellSize = rectTransform.sizeDelta;

            Vector2 contentSize = gridLayoutGroup.cellSize + gridLayoutGroup.spacing;

            Scroller.Initialize(ScrollRect, contentSize, viewCount);
            Scroller.ResetPreviousIndex(false);

            return result;
        }


        private void SetupButtons()
        {
            UIButton GetButton(int index)
            {
                return Buttons[index].Transform.GetComponent<UIButton>();
            }

            // Crosses row boundaries in the flat index: with 3 columns, index 3 goes to 2, and
            // index 0 wraps to the last button.
            int GetLeftButtonIndex(int index)
            {
                int result = index - 1;
                if (index == 0) result = Buttons.Count - 1;
                return Mathf.Clamp(result, 0, Buttons.Count - 1);
            }

            int GetRightButtonIndex(int index)
            {
                int result = index + 1;
                if (index >= Buttons.Count - 1) result = 0;
                return Mathf.Clamp(result, 0, Buttons.Count - 1);
            }

            int GetUpButtonIndex(int index)
            {
                int result = index - viewCount.x;
                if (GetLineIndex(index) == 0)
                {
                    // The first line jumps to the same column on the last line; with 7 buttons and
                    // 3 columns, index 1 gives 1 + 6 = 7, clamped to 6.
                    result = GetColumnIndex(index) + GetLineIndex(Buttons.Count - 1) * viewCount.x;
                }
                return Mathf.Clamp(result, 0, Buttons.Count - 1);
            }

            int GetDownButtonIndex(int index)
            {
                int result = index + viewCount.x;
                // The last line wraps to its column on the first line; a target past the end is
                // clamped, so with 7 buttons and 3 columns index 4 goes to 6.
                if (GetLineIndex(index) >= TotalRowViewCount() - 1)
                {
                    result = GetColumnIndex(index);
                }
                return Mathf.Clamp(result, 0, Buttons.Count - 1);
            }

            int TotalRowViewCount()
            {
                return Mathf.CeilToInt((float)Buttons.Count / (float)viewCount.x);
            }

            // 行のインデックス
            int GetLineIndex(int index)
            {
                return index / viewCount.x;
            }

            // 列のインデックス
            int GetColumnIndex(int index)
            {
                return index % viewCount.x;
            }

            for (int i = 0; i < Buttons.Count; i++)
            {
                IUIButtonSetter button = Buttons[i];
                button.SetSelectOnLeft(GetButton(GetLeftButtonIndex(i)));
                button.SetSelectOnRight(GetButton(GetRightButtonIndex(i)));
                button.SetSelectOnUp(GetButton(GetUpButtonIndex(i)));
                button.SetSelectOnDown(GetButton(GetDownButtonIndex(i)));
            }
        }
    }
}
