/*
 * Page view for the file selection list. CreateButtons gets buttons from the scroll view,
 * subscribes each one to the scroll view's selected index so only the matching button shows its
 * frame and selected color, and records it. On every push or pop entry, the view scrolls to the
 * stored index before the transition and selects that button after it. Both steps wait until the
 * scroll view has buttons. OnDestroy destroys the created buttons.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class FileSelectMenuPageView : Page
    {
        [SerializeField]
        private VerticalScrollView verticalScrollView;
        [SerializeField]
        private FileButton fileButtonPrefab;
        [SerializeField]
        private TitleLoader titleLoader;
        [SerializeField]
        private GameObject deleteButton;
        
        private readonly List<IFileButtonSetter> fileButtons = new List<IFileButtonSetter>();

        public IReadOnlyList<IFileButtonSetter> FileButtons => fileButtons;
        public IScrollViewSetter ScrollView => verticalScrollView;
        public TitleLoader TitleLoader => titleLoader;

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

        public override IEnumerator Initialize()
        {
            // Only buttons recorded before this call are passed, because ToList takes a copy of
            // the list at this point.
            verticalScrollView.Initialize(fileButtonPrefab.gameObject, fileButtons.Select(x => x.Button).ToList());
            yield break;
        }

        public void SetEnableAllButton(bool isEnable)
        {
            foreach (var fileButton in FileButtons)
            {
                fileButton.SetEnable(isEnable);
            }
        }

        public IReadOnlyList<IUIButtonSetter> CreateButtons(int buttonCount)
        {
            var buttons = verticalScrollView.CreateButtons(fileButtonPrefab.Button, buttonCount);
            for (var i = 0; i < buttons.Count; i++)
            {
                // A per-iteration copy for the closure. For example, with selected index 2, only
                // the button at index 2 turns on its frame and selected color.
                var index = i;
                var buttonGameObject = buttons[index].GameObject;
                var fileButton = buttonGameObject.GetComponent<FileButton>();
                verticalScrollView.SelectButtonIndex.Subscribe(selectIndex =>
                {
                    fileButton.SetEnableSelectionFrame(index == selectIndex);
                    fileButton.SetColor(index == selectIndex);
                }).AddTo(buttonGameObject);
                fileButtons.Add(buttonGameObject.GetComponent<IFileButtonSetter>());
            }

            return buttons;
        }

        public void SetActiveDeleteButton(bool isActive)
        {
            deleteButton.SetActive(isActive);
        }

        /// <summary>
        /// Called without await from DidPushEnter and DidPopEnter. It checks each frame and keeps
        /// waiting while the scroll view has no buttons, so a page entered before CreateButtons
        /// runs still selects a button once buttons appear.
        /// </summary>
        private async UniTask SelectButton()
        {
            await UniTask.WaitWhile(() => verticalScrollView.Buttons.Count == 0);

            verticalScrollView.SelectButton(verticalScrollView.SelectButtonIndex.Value);
        }

        private async UniTask Scroll()
        {
            await UniTask.WaitWhile(() => verticalScrollView.Buttons.Count == 0);

            verticalScrollView.Scroll(verticalScrollView.SelectButtonIndex.Value, false);
        }

        private void OnDestroy()
        {
            verticalScrollView.DestroyButtons();
        }
    }
}
