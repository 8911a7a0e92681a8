/*
 * Page view for the language list. It creates the check buttons inside its vertical scroll view
 * and registers that scroll view for the page's lifecycle events while it exists. On push or pop
 * entry, it starts scrolling to the stored selection index during the transition and moves the
 * selection there after the transition. Both steps first wait until the scroll view holds at least
 * one button, so they work even when the buttons are created after the page appears.
 */
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class LanguageOptionMenuPageView : Page
    {
        [SerializeField]
        private VerticalScrollView verticalScrollView;
        [SerializeField]
        private CheckButton checkButtonPrefab;
        [SerializeField]
        private Cursor cursor;

        private readonly List<ICheckButtonSetter> buttons = new();

        public IScrollViewSetter ScrollView => verticalScrollView;
        public Cursor Cursor => cursor;

        public override IEnumerator WillPopEnter()
        {
            // Forget starts the wait without awaiting it, so the coroutine ends at once and the
            // transition is not held up until the buttons exist.
            Scroll().Forget();
            yield break;
        }

        public override void DidPopEnter()
        {
            SelectButton().Forget();
        }

        public override IEnumerator WillPushEnter()
        {
            Scroll().Forget();
            yield break;
        }

        public override void DidPushEnter()
        {
            SelectButton().Forget();
        }

        public IReadOnlyList<IUIButtonSetter> CreateButtons(int buttonCount)
        {
            // Creates buttonCount instances from the prefab's Button inside the scroll view and
            // returns them in creation order, so list index i matches data index i.
            return verticalScrollView.CreateButtons(checkButtonPrefab.Button, buttonCount);
        }

        public void SetEnableAllButton(bool isEnable)
        {
            foreach (var button in buttons)
            {
                button.SetEnableButton(isEnable);
            }
        }

        private async UniTask SelectButton()
        {
            // Polls on each Update until the scroll view has buttons. SelectButtonIndex is read
            // only afterwards, so it reflects the index once the list exists.
            await UniTask.WaitWhile(() => verticalScrollView.Buttons.Count == 0, PlayerLoopTiming.Update);
            verticalScrollView.SelectButton(verticalScrollView.SelectButtonIndex.Value);
        }

        private async UniTask Scroll()
        {
            await UniTask.WaitWhile(() => verticalScrollView.Buttons.Count == 0, PlayerLoopTiming.Update);
            verticalScrollView.Scroll(verticalScrollView.SelectButtonIndex.Value, false);
        }

        private void Awake()
        {
            verticalScrollView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            verticalScrollView.RemoveLifecycleEvent(this);
        }
    }
}
