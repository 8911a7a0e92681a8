/*
 * Drives the in-game option page. On push-enter it tells the model and, when a control player is
 * active, fills in and shows the player-name panel. After the page pops out it ends the pause and
 * closes the menu. Setup hides the panel and hides it again when the main menu exits. It also
 * exits the main menu whenever the player input assignment changes, and maps the Start action to
 * cancel while input is enabled. If the page is destroyed while paused, the pause ends.
 */
using System.Collections;
using UniRx;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲーム内オプションページのPresenter
    /// </summary>
    public class InGameOptionPresenter : BaseOptionPresenter
    {
        [Inject]
        private IInGameOptionModelSetter model;

        [Inject]
        private IPauseEventSetter pauseEvent;

        [Inject]
        private IPlayerInputAssigner playerInputAssigner;

        private IStageSelectPlayerNamePanelSetter playerNamePanel;

        protected override OptionType OptionType => OptionType.InGame;

        protected override PageContainer SubPageContainer => PageContainer.Find(Model.OptionKeyData.InGameOptionPageContainerKey);

        public override void DidPopExit()
        {
            pauseEvent.PauseExit();
            model.CloseMenu();
        }

        public override IEnumerator WillPushEnter()
        {
            model.PushEnterOptionMenu();

            // The panel is filled and entered before the base page entry runs.
            if (Model.IsActiveControlPlayerPanel())
            {
                playerNamePanel.SetNameText(Model.GetUserName());
                playerNamePanel.SetPlayerColor(Model.GetUserIndex());
                playerNamePanel.Enter(true);
            }

            yield return base.WillPushEnter();
        }

        protected override void Setup()
        {
            base.Setup();

            // This assumes the page view is an InGameOptionPageView. Any other type makes pageView
            // null, and the next line would throw.
            var pageView = PageView as InGameOptionPageView;
            playerNamePanel = pageView.StageSelectPlayerNamePanel;
            playerNamePanel.Exit(false);

            Model.OnExitMainMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    playerNamePanel.Exit(true);
                });

            playerInputAssigner.OnUpdated
                .TakeUntilDestroy(this)
                .Subscribe(_ => Model.ExitMainMenu());


            // Start presses are dropped while IsEnableInput returns false.
            Model.UIActions.Start.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => IsEnableInput())
                .Subscribe(_ => Model.Cancel());
        }


        private void OnDestroy()
        {
            // Ends a pause that is still active at destruction, so a pause is not left on.
            if (pauseEvent.IsPause)
            {
                pauseEvent.PauseExit();
            }
        }

    }
}
