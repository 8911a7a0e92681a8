/*
 * Drives a page that lists a player's ability slots in a vertical scroll view, with the slot count
 * set in the inspector. CreateButtons has the scroll view instantiate slot buttons from the
 * prefab's button. It binds each one to the selected index so that only the selected slot shows
 * its frame and highlight colour. The enter hooks wait until at least one button exists, then
 * scroll to and select the stored index. OnDestroy has the scroll view destroy its buttons.
 */
#nullable enable

using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class AbilitySetMenuPageView : Page
    {
        [SerializeField] private int slotNum;
        [SerializeField] private VerticalScrollView verticalScrollView = default!;
        [SerializeField] private AbilitySlotButton abilitySlotButtonPrefab = default!;
        
        public IScrollViewSetter ScrollView => verticalScrollView;
        /// <summary>
        /// Exposes the inspector slot count. Nothing in this page reads it.
        /// </summary>
        public int SlotNum => slotNum;
        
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

        /// <summary>
        /// ボタンを生成する
        /// </summary>
        /// <param name="buttonCount">ボタン数</param>
        /// <returns>ボタン</returns>
        public IReadOnlyList<IUIButtonSetter> CreateButtons(int buttonCount)
        {
            // Each created button's GameObject is expected to carry an AbilitySlotButton
            // component, which is looked up below.
            var buttons = verticalScrollView.CreateButtons(abilitySlotButtonPrefab.Button, buttonCount);
            for (var i = 0; i < buttons.Count; i++)
            {
                // Copies the loop variable so that each subscription compares against its own
                // index.
                var index = i;
                var gameObject = buttons[index].GameObject;
                var abilitySlotButton = gameObject.GetComponent<AbilitySlotButton>();
                verticalScrollView.SelectButtonIndex
                    .Subscribe(selectIndex =>
                    {
                        abilitySlotButton.SetEnableSelectionFrame(index == selectIndex);
                        abilitySlotButton.SetColor(index == selectIndex);
                    })
                    .AddTo(gameObject);
            }

            return buttons;
        }
        
        private async UniTask SelectButton()
        {
            // Polls each frame until the scroll view has at least one button, so entering the page
            // before CreateButtons defers the selection.
            await UniTask.WaitWhile(() => verticalScrollView.Buttons.Count == 0);
            verticalScrollView.SelectButton(verticalScrollView.SelectButtonIndex.Value);
        }
        
        private async UniTask Scroll()
        {
            await UniTask.WaitWhile(() => verticalScrollView.Buttons.Count == 0);
            // Jumps without animation, so the page opens already positioned on the selected slot.
            verticalScrollView.Scroll(verticalScrollView.SelectButtonIndex.Value, false);
        }
        
        private void OnDestroy()
        {
            verticalScrollView.DestroyButtons();
        }
    }
}
