/*
 * Stacks buttons in one column, links up and down navigation to the nearest selectable neighbour,
 * and sets up the shared Scroller with viewCount visible rows. When IsLooping is on, navigation
 * wraps and skips unselectable buttons; otherwise a button whose neighbour is unselectable or
 * missing points at itself.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class VerticalScrollView : ScrollViewBase
    {   
        [SerializeField]
        private VerticalLayoutGroup verticalLayoutGroup;

        [SerializeField]
        private int viewCount;

        public int ViewCount => viewCount;


        public override void Initialize(GameObject buttonPrefab, System.Collections.Generic.IReadOnlyList<IUIButtonSetter> buttons)
        {
            base.Initialize(buttonPrefab, buttons);

            SetupButtons();

            RectTransform rectTransform = buttonPrefab.GetComponent<RectTransform>();
            Vector2 spacing = new(
                verticalLayoutGroup.spacing, 
                verticalLayoutGroup.spacing);
            Vector2 contentSize = rectTransform.sizeDelta + spacing;

            Scroller.Initialize(ScrollRect, contentSize, new Vector2Int(1, viewCount));
            Scroller.ResetPreviousIndex(false);
        }


        public override System.Collections.Generic.IReadOnlyList<IUIButtonSetter> CreateButtons(
            IUIButtonSetter buttonPrefab, int buttonCount)
        {
            var result = base.CreateButtons(buttonPrefab, buttonCount);

            SetupButtons();

            RectTransform rectTransform = buttonPrefab.GameObject.GetComponent<RectTransform>();
            Vector2 spacing = new(
                verticalLayoutGroup.spacing, 
                verticalLayoutGroup.spacing);
            Vector2 contentSize = rectTransform.sizeDelta + spacing;

            Scroller.Initialize(ScrollRect, contentSize, new Vector2Int(1, viewCount));
            Scroller.ResetPreviousIndex(false);

            return result;
        }


        public void SetupButtons()
        {
            // Nothing is rewired when no button is selectable, leaving the existing navigation as
            // it was.
            if (Buttons.Any(button => button.IsSelectable) == false)
            {
                return;
            }


            UIButton GetButton(int index)
            {
                return Buttons[index].Transform.GetComponent<UIButton>();
            }


            int GetUpButtonIndex(int index)
            {
                int result = index - 1;
                if (result < 0)
                {
                    result = GetResultIndex(result, index);
                }

                // The scan ends on a selectable button or back at the start index. With 4 looping
                // buttons, up from 0 gives -1, wrapped to 3; if 3 is unselectable the next try is
                // 2.
                while (Buttons[result].IsSelectable == false && result != index)
                {
                    result = GetResultIndex(result - 1, index);
                }

                return result;
            }

            int GetDownButtonIndex(int index)
            {
                int result = index + 1;
                if (result >= Buttons.Count)
                {
                    result = GetResultIndex(result, index);
                }

                while (Buttons[result].IsSelectable == false && result != index)
                {
                    result = GetResultIndex(result + 1, index);
                }
                return result;
            }


            int GetResultIndex(int result, int currentIndex)
            {
                // Without looping every out-of-range or skipped step falls back to the current
                // index, which also ends the scan loops.
                if (IsLooping == false) return currentIndex;
                // Mathf.Repeat keeps the result in 0 to Count - 1 for negative values too, so -1
                // with 4 buttons gives 3.
                return (int)Mathf.Repeat(result, Buttons.Count);
            }


            for (int i = 0; i < Buttons.Count; i++)
            {
                IUIButtonSetter button = Buttons[i];
                button.SetSelectOnUp(GetButton(GetUpButtonIndex(i)));
                button.SetSelectOnDown(GetButton(GetDownButtonIndex(i)));
            }
        }
    }
}
