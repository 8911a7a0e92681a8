/*
 * Presenter for the game-over menu page. Initialize creates one button for each type in the
 * model's list, sets its label and colour, and for Continue also shows the coin cost and whether
 * the player has enough. Select, deselect and submit events from each button move the scroll
 * selection, play effects and sounds, and pass the choice to the model. All three events are
 * ignored while either page container is in transition or this object is inactive. Pushing the
 * page switches the input action map to UI, and popping it reverts the map.
 */
using System.Collections;
using Gardador.SBW.Sound;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class GameOverMenuPresenter : BasePagePresenter
    {
        [SerializeField] private GameOverMenuPageView pageView;
        [Inject] private IGameOverModelSetter model;


        public override void DidPushEnter()
        {
            // Input is switched on enter and reverted on exit. This pair must stay balanced so
            // that gameplay controls come back after the menu closes.
            model.InputActionMapSwitcher.SwitchUI();
        }

        public override void DidPopExit()
        {
            model.InputActionMapSwitcher.Revert();
        }

        public override IEnumerator Initialize()
        {
            // Looked up once here and used by every event filter below to detect page transitions.
            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
            var subPageContainer = PageContainer.Find(model.GameOverKeyData.GameOverContainerKey);

            // The selection starts at the first button before any button exists, so that button is
            // highlighted first.
            pageView.ScrollView.SetSelectIndex(0);

            for (var i = 0; i < model.ShowGameOverButtonTypeList.Count; ++i)
            {
                // A per-iteration copy so each closure keeps its own index instead of the shared
                // loop variable.
                var index = i;
                var type = model.ShowGameOverButtonTypeList[index];

                var button = pageView.CreateButton(type);
                button.SetEnableSelectionFrame(false);
                button.SetLabelTextEntry(model.FindButtonLabelTextKey(type));
                button.SetColor(false);

                // Only the Continue button shows the coin cost and whether the coins are enough.
                if (type == GameOverButtonType.Continue)
                {
                    var continueButton = button.Button.GameObject.GetComponent<GameOverContinueButton>();
                    var amount = model.GetRequiredContinueCoinAmount();
                    continueButton.SetRequiredCoinAmount(amount);
                    continueButton.SetIsCoinEnough(model.CanContinue());
                }

                // Events during a transition or while inactive are dropped, so input cannot act on
                // a page that is sliding in or out.
                button.Button.OnSelectCallback.TakeUntilDestroy(this)
                    .Where(_ => !mainPageContainer.IsInTransition &&
                                !subPageContainer.IsInTransition && gameObject.activeInHierarchy)
                    .Subscribe(_ =>
                    {
                        pageView.ScrollView.SetSelectIndex(index);
                        button.PlayEffect();
                        pageView.ScrollView.Scroll(index);
                    });

                button.Button.OnDeselectCallback.TakeUntilDestroy(this)
                    .Where(_ => !mainPageContainer.IsInTransition &&
                                !subPageContainer.IsInTransition && gameObject.activeInHierarchy)
                    .Subscribe(_ =>
                    {
                        // The cursor sound plays on deselect, so moving between buttons makes one
                        // sound per move.
                        SE.CursorA();
                        button.StopEffect();
                    });


                button.Button.OnSubmitCallback.TakeUntilDestroy(this)
                    .Where(_ => !mainPageContainer.IsInTransition &&
                                !subPageContainer.IsInTransition && gameObject.activeInHierarchy)
                    .Subscribe(_ => { OnSubmitButton(type); });
            }

            yield break;
        }

        /// <summary>
        /// Every accepted choice disables all buttons so that a second submit cannot start another
        /// action. A Continue without enough coins only plays the cancel sound and leaves the
        /// buttons enabled. Continue does not spend coins here; it only raises the pressed
        /// notification.
        /// </summary>
        private void OnSubmitButton(GameOverButtonType type)
        {
            switch (type)
            {
                case GameOverButtonType.Continue:
                    if (model.CanContinue())
                    {
                        SE.DecidedA();
                        pageView.SetEnableAllButton(false);
                        model.NotifyContinuePressed();
                    }
                    else
                    {
                        SE.CancelB();
                    }

                    break;
                case GameOverButtonType.EscapeTheStage:
                    SE.DecidedA();
                    pageView.SetEnableAllButton(false);
                    model.LoadStageSelectMapScene(model.CurrentWorld);
                    break;
                case GameOverButtonType.Retry:
                    SE.DecidedA();
                    pageView.SetEnableAllButton(false);
                    model.NotifyRetryPressed();
                    // The retry notification is raised before Retry fires the continue event.
                    model.Retry();
                    break;
            }
        }

        #region private

        /// <summary>
        /// Registers this presenter for the page's lifecycle callbacks; OnDestroy removes the
        /// registration.
        /// </summary>
        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }

        #endregion
    }
}
