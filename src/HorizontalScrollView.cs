/*
 * Arranges buttons in a single row, links each button's left and right navigation to its
 * neighbours, then configures the shared Scroller with one visible row of viewCount buttons. The
 * scroll step comes from the prefab size plus the layout spacing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class HorizontalScrollView : ScrollViewBase
    {
        [SerializeField]
        private HorizontalLayoutGroup horizontalLayoutGroup;

        [SerializeField]
        private int viewCount;


        public override void Initialize(GameObject buttonPrefab, System.Collections.Generic.IReadOnlyList<IUIButtonSetter> buttons)
        {
            base.Initialize(buttonPrefab, buttons);

            SetupButtons();

            RectTransform rectTransform = buttonPrefab.GetComponent<RectTransform>();
            // The layout group has a single spacing value, so it is used for both axes of the
            // step.
            Vector2 spacing = new(horizontalLayoutGroup.spacing, horizontalLayoutGroup.spacing);
            Vector2 contentSize = rectTransform.sizeDelta + spacing;

            Scroller.Initialize(ScrollRect, contentSize, new Vector2Int(viewCount, 1));
            Scroller.ResetPreviousIndex(false);
        }


        public override System.Collections.Generic.IReadOnlyList<IUIButtonSetter> CreateButtons(
            IUIButtonSetter buttonPrefab, int buttonCount)
        {
            var result = base.CreateButtons(buttonPrefab, buttonCount);

            SetupButtons();

            RectTransform rectTransform = buttonPrefab.GameObject.GetComponent<RectTransform>();
            Vector2 spacing = new(
                horizontalLayoutGroup.spacing,
                horizontalLayoutGroup.spacing);
            Vector2 contentSize = rectTransform.sizeDelta + spacing;

            Scroller.Initialize(ScrollRect, contentSize, new Vector2Int(viewCount, 1));
            Scroller.ResetPreviousIndex(false);

            return result;
        }


        public void SetupButtons()
        {
            UIButton GetButton(int index)
            {
                return Buttons[index].Transform.GetComponent<UIButton>();
            }

            int GetLeftButtonIndex(int index)
            {
                int result = index - 1;
                // When looping, stepping left from index 0 sets Buttons.Count, which the clamp
                // turns into the last index; without looping the clamp keeps it at 0, so the first
                // button points to itself.
                if (IsLooping && result < 0) result = Buttons.Count;
                return Mathf.Clamp(result, 0, Buttons.Count - 1);
            }

            int GetRightButtonIndex(int index)
            {
                int result = index + 1;
                // At the end, looping wraps to 0; otherwise the clamp holds the last button on
                // itself.
                if (IsLooping && result >= Buttons.Count) result = 0;
                return Mathf.Clamp(result, 0, Buttons.Count - 1);
            }

            for (int i = 0; i < Buttons.Count; i++)
            {
                IUIButtonSetter button = Buttons[i];
                button.SetSelectOnLeft(GetButton(GetLeftButtonIndex(i)));
                button.SetSelectOnRight(GetButton(GetRightButtonIndex(i)));
            }
        }
    }
}
