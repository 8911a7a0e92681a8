/*
 * Presenter for the outer game-over page. When this page is pushed, it pushes the menu page into
 * the game-over container. It then keeps the coin counter display in step with the coin holder. It
 * turns model events into page moves: a continue press swaps the menu for the continue view, and a
 * retry press or a finished continue pops the main page container. Subscriptions end when this
 * object is destroyed.
 */
using System.Collections;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class GameOverPresenter : BasePagePresenter
    {
        [SerializeField] private GameOverPageView pageView;
        [SerializeField] private SushiCoinCounterView sushiCoinCounterView;
        [Inject] private IGameOverModel model;


        public override IEnumerator WillPushEnter()
        {
            // The menu goes into its own nested container, so the menu and the continue view can
            // replace each other without touching this page.
            PageContainer.Find(model.GameOverKeyData.GameOverContainerKey)
                .Push(model.GameOverKeyData.GameOverMenuViewKey, true);
            yield break;
        }

        #region private

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void Start()
        {
            model.SushiCoinHolder.Count.DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(amount => { sushiCoinCounterView.SetText(amount); });

            model.OnContinuePressed
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // The menu is popped without animation before the continue view is pushed with
                    // animation into its own container.
                    PageContainer.Find(model.GameOverKeyData.GameOverContainerKey).Pop(false);
                    PageContainer.Find(model.GameOverKeyData.GameContinueContainerKey)
                        .Push(model.GameOverKeyData.GameContinueViewKey, true);
                });

            model.OnRetryPressed
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // A retry pop closes the whole game-over page in the main container.
                    PageContainer.Find(model.MainPageContainerKey)
                        .Pop(true);
                });

            model.OnContinued
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // A finished continue also closes the whole page, leaving the main container's
                    // previous page.
                    PageContainer.Find(model.MainPageContainerKey)
                        .Pop(true);
                });
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }

        #endregion
    }
}
