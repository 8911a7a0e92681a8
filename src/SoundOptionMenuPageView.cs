/*
 * Page wrapping a vertical scroll view of sound option buttons. On entry by push or by pop, the
 * Will phase scrolls to the scroll view's stored select index and the Did phase selects that
 * button. Both run without being awaited and first wait until the scroll view holds buttons, which
 * are created through CreateButtons and may not exist yet. Awake and OnDestroy register and
 * unregister this page with the scroll view's lifecycle.
 */
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityScreenNavigator.Runtime.Core.Page;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class SoundOptionMenuPageView :
        UnityScreenNavigator.Runtime.Core.Page.Page
    {
        private readonly List<ISoundOptionButtonSetter> buttons = new List<ISoundOptionButtonSetter>();

        [SerializeField]
        private VerticalScrollView verticalScrollView = default;
        public IScrollViewSetter ScrollView => verticalScrollView;

        [SerializeField]
        private SoundOptionButton soundOptionButtonPrefab = default;

        [SerializeField]
        private Cursor cursor = default;
        public Cursor Cursor => cursor;

        public override IEnumerator WillPopEnter()
        {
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
            // The scroll view builds buttonCount buttons from the prefab's button and returns
            // them.
            return verticalScrollView.CreateButtons(soundOptionButtonPrefab.Button, buttonCount);
        }

        public void DestroyCursor()
        {
            // Unity's == treats a destroyed object as null, so a second call returns here.
            if (cursor == null)
            {
                return;
            }

            Destroy(cursor.gameObject);
        }

        public void SetEnableAllButton(bool isEnable)
        {
            foreach (ISoundOptionButtonSetter button in buttons)
            {
                button.SetEnableButton(isEnable);
            }
        }

        private async UniTask SelectButton()
        {
            // Polls each frame until at least one button exists, then selects the stored index.
            await UniTask.WaitWhile(() => verticalScrollView.Buttons.Count == 0);
            verticalScrollView.SelectButton(verticalScrollView.SelectButtonIndex.Value);
        }

        private async UniTask Scroll()
        {
            await UniTask.WaitWhile(() => verticalScrollView.Buttons.Count == 0);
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
