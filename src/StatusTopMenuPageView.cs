/*
 * Builds and highlights the vertical list of status top buttons. A presenter adds buttons one at a
 * time through CreateButton and then calls Setup once. Setup hands the finished list to the scroll
 * view and makes each button follow the scroll view's selected index. Entering the page by push or
 * pop restores the scroll position and then the selection for the stored index, each after waiting
 * until at least one button exists.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using System.Linq;
using UniRx;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class StatusTopMenuPageView : Page
    {
        /// <summary>
        /// Filled only by CreateButton, and its order gives the index that the scroll view and the
        /// highlight subscriptions use.
        /// </summary>
        private readonly List<IStatusTopButtonSetter> buttons = new List<IStatusTopButtonSetter>();
        [UnityEngine.SerializeField] private VerticalScrollView verticalScrollView;
        [UnityEngine.SerializeField] private StatusTopButton statusTopButtonPrefab;
        [Inject] private DiContainer container;
        
        public IScrollViewSetter ScrollView
        {
            get => verticalScrollView;
        }
        public override System.Collections.IEnumerator WillPopEnter()
        {
            Scroll().Forget();

            yield break;
        }
        
        public override void DidPopEnter()
        {
            SelectButton().Forget();
        }

        public override System.Collections.IEnumerator WillPushEnter()
        {
            Scroll().Forget();

            yield break;
        }
        
        public override void DidPushEnter()
        {
            SelectButton().Forget();
        }
        
        public void Setup()
        {
            // Must run after every CreateButton call, because the scroll view gets a copied list
            // and the loop subscribes only the buttons that exist now.
            verticalScrollView.Initialize(statusTopButtonPrefab.gameObject, 
                buttons.Select(x => x.Button).ToList());

            for (int i = 0; i < buttons.Count; i++)
            {
                // Copies the loop variable so that each closure compares against its own position.
                // With a selected index of 2, only button 2 gets its color and frame on.
                int index = i;
                IStatusTopButtonSetter button = buttons[index];

                verticalScrollView.SelectButtonIndex
                    .TakeUntilDestroy(this)
                    .Subscribe(selectIndex =>
                    {
                        button.SetColor(index == selectIndex);
                        button.SetEnableSelectionFrame(index == selectIndex);
                    });
            }
        }

        public IStatusTopButtonSetter CreateButton(StatusTopButtonType type)
        {
            IStatusTopButtonSetter button = container.InstantiatePrefabForComponent<IStatusTopButtonSetter>(statusTopButtonPrefab, 
                verticalScrollView.Content);

            button.SetType(type);
            buttons.Add(button);
            
            return button;
        }

        public void SetEnableAllButton(bool isEnable)
        {
            foreach (IStatusTopButtonSetter button in buttons)
            {
                button.SetEnableButton(isEnable);
            }
        }

        private async UniTask SelectButton()
        {
            await UniTask.WaitWhile(() => buttons.Count == 0);

            verticalScrollView.SelectButton(verticalScrollView.SelectButtonIndex.Value);
        }
        
        private async UniTask Scroll()
        {
            await UniTask.WaitWhile(() => buttons.Count == 0);

            verticalScrollView.Scroll(verticalScrollView.SelectButtonIndex.Value, false);
        }
        
        private void OnDestroy()
        {
            container = null;
        }
    }
}
