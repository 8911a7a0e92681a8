/*
 * Drives the difficulty menu page. Initialize creates one item per data entry and loads its coin
 * sprite. It then wires each item's select, deselect and submit streams to move the shared
 * selection frame, play sounds and start the chosen difficulty's scene. Every stream passes input
 * only while the main page container is not transitioning and both the presenter and the page root
 * are active in the hierarchy. Popping the page resets the title menu button list before it exits
 * and the title menu cursor after it exits.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using UnityScreenNavigator.Runtime.Foundation;
using Zenject;
using Gardador.SBW.Sound;

namespace Gardador.SBW
{
    public class DifficultyMenuPresenter : BasePagePresenter
    {
        /// <summary>
        /// Index of the item shown as selected at start, which is the second entry. With fewer than
        /// two entries no item starts in the selected look.
        /// </summary>
        private static readonly int FirstSelectedIndex = 1;

        [SerializeField]
        private DifficultyMenuPageView pageView;

        [Inject]
        private IDifficultyMenuModelSetter model;
        [Inject]
        private IGameFlowService gameFlowService;

        public override void DidPushEnter()
        {
            pageView.SelectionFrame.gameObject.SetActive(true);
            SetPlayableNearlyEndTime();
        }

        public override IEnumerator Initialize()
        {
            var assetLoader = new AddressableAssetLoader();
            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
            for (var i = 0; i < model.ItemData.ItemData.Length; i++)
            {
                // A per-iteration copy, so each closure below keeps its own index instead of the
                // shared loop counter.
                var index = i;
                var data = model.ItemData.ItemData[index];
                var item = pageView.CreateItem();
                item.SetTypeTextEntryKey(data.TypeTextEntryKey);
                item.SetDescriptionTextEntryKey(data.DescriptionTextEntryKey);
                item.SetCoinIconSprite(assetLoader.Load<Sprite>(data.CoinIcon));
                item.SetActiveSelectedMenuItem(index == FirstSelectedIndex);

                item.Button.OnSelectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => CheckRelationOperationView(this))
                    .Subscribe(_ =>
                    {
                        // The single selection frame is moved under the selected button and
                        // centered on it. Moving it to sibling index 0 makes it the first child,
                        // so it draws behind the button's other visuals.
                        pageView.SelectionFrame.SetParent(item.Button.Transform);
                        pageView.SelectionFrame.anchoredPosition = Vector2.zero;
                        pageView.SelectionFrame.SetSiblingIndex(0);
                        item.SetActiveSelectedMenuItem(true);
                        pageView.ScrollView.SetSelectIndex(index);
                        pageView.ScrollView.Scroll(index, true);
                    });

                item.Button.OnDeselectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => CheckRelationOperationView(this))
                    .Subscribe(_ =>
                    {
                        SE.CursorB();
                        item.SetActiveSelectedMenuItem(false);
                    });

                // Submit is also ignored while the game flow service is transitioning. The handler
                // disables every button and hides the root, so after the first submit the relation
                // check fails for any further input.
                item.Button.OnSubmitCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => CheckRelationOperationView(this))
                    .Where(_ => !gameFlowService.IsTransitioning)
                    .Subscribe(_ =>
                    {
                        pageView.SetEnableAllButton(false);
                        SE.DecidedA();
                        pageView.Root.SetActive(false);
                        model.NextScene(data.DifficultyType, pageView.OpDemoLoadSceneReference);
                    });
            }

            pageView.ScrollView.SetSelectIndex(FirstSelectedIndex);

            yield break;

            // Uses the main page container that was looked up once at the start of Initialize.
            bool CheckRelationOperationView(DifficultyMenuPresenter presenter)
            {
                return
                    !mainPageContainer.IsInTransition &&
                    presenter.gameObject.activeInHierarchy &&
                    pageView.Root.activeInHierarchy;
            }
        }

        public override IEnumerator WillPopExit()
        {
            model.ResetTitleMenuButtonList();
            yield break;
        }

        public override void DidPopExit()
        {
            model.ResetTitleMenuCursor();
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
