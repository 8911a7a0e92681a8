/*
 * Drives the in-game HUD page by finding nine page containers through keys on the injected model
 * and pushing their views. It waits for their transitions and for any tutorial containers to
 * settle before it enables the menu. Initialize first disables the menu, then subscribes to model
 * and event streams, each ended when this object is destroyed. These streams add or remove
 * per-player ice shooter gauges, toggle view visibility, and push result, game-over or option
 * pages onto the main container. Game-state changes go through OnChangeGameState, which starts
 * unawaited tasks cancelled by this object's destroy token. On pop exit, every tracked container
 * is popped and the coroutine waits until none is in transition.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class InGamePresenter : BasePagePresenter
    {
        [SerializeField]
        private InGamePageView pageView;
        [Inject]
        private IInGameModel model;
        [Inject]
        private IStageSuccessEvent stageSuccessEvent;

        private PageContainer comboCounterContainer;
        private PageContainer scoreContainer;
        private PageContainer portalOpenMessageContainer;
        private PageContainer missionContainer;
        private PageContainer bossLifeGaugeContainer;
        private PageContainer stageMapContainer;
        private PageContainer portalKeyCounterPageContainer;
        private PageContainer lifeGaugePageCounter;
        private PageContainer presentBoxCounterContainer;

        /// <summary>
        /// Filled in DidPushEnter so WillPopExit can pop these containers and the screen-cover
        /// subscription can hide them together; OnDestroy clears it.
        /// </summary>
        private readonly List<PageContainer> pageContainers = new List<PageContainer>();

        /// <summary>
        /// Resolves and records the containers before any push, since ProcessPush and the waits in
        /// PushCoroutineProcess read these fields.
        /// </summary>
        public override void DidPushEnter()
        {
            comboCounterContainer = PageContainer.Find(model.InGameKeyData.ComboCounterContainerKey);
            scoreContainer = PageContainer.Find(model.InGameKeyData.ScoreContainerKey);
            portalOpenMessageContainer = PageContainer.Find(model.InGameKeyData.MissionGuidMessageContainerKey);
            missionContainer = PageContainer.Find(model.MissionKeyData.MissionContainerKey);
            bossLifeGaugeContainer = PageContainer.Find(model.InGameKeyData.BossLifeGaugeContainerKey);
            stageMapContainer = PageContainer.Find(model.InGameKeyData.StageMapContainerKey);
            portalKeyCounterPageContainer = PageContainer.Find(model.InGameKeyData.PortalKeyCounterPageContainerKey);
            lifeGaugePageCounter = PageContainer.Find(model.InGameKeyData.LifeGaugePageCounterKey);
            presentBoxCounterContainer = PageContainer.Find(model.InGameKeyData.PresentBoxCounterContainerKey);

            pageContainers.Add(comboCounterContainer);
            pageContainers.Add(scoreContainer);
            pageContainers.Add(portalOpenMessageContainer);
            pageContainers.Add(missionContainer);
            pageContainers.Add(bossLifeGaugeContainer);
            pageContainers.Add(stageMapContainer);
            pageContainers.Add(portalKeyCounterPageContainer);
            pageContainers.Add(lifeGaugePageCounter);
            pageContainers.Add(presentBoxCounterContainer);

            // The mission, guide message and boss gauge views are pushed without animation, and
            // PushCoroutineProcess never waits on their containers.
            missionContainer.Push(model.MissionKeyData.MissionViewKey, false);
            portalOpenMessageContainer.Push(model.InGameKeyData.MissionGuidMessageViewKey, false);
            bossLifeGaugeContainer.Push(model.InGameKeyData.BossLifeGaugeViewKey, false);

            // Forget runs the sequence without awaiting it, so DidPushEnter returns while the HUD
            // views are still animating in.
            PushCoroutineProcess().Forget();
        }

        /// <summary>
        /// The menu stays disabled from Initialize until the end of this sequence, so it cannot
        /// open while the HUD or tutorial is still transitioning.
        /// </summary>
        private async UniTask PushCoroutineProcess()
        {
            ProcessPush();

            // Polls each frame until none of these five containers is mid-transition; only then
            // does the tutorial get set up.
            await UniTask.WaitWhile(
                () => comboCounterContainer.IsInTransition ||
                      scoreContainer.IsInTransition ||
                      stageMapContainer.IsInTransition ||
                      portalKeyCounterPageContainer.IsInTransition ||
                      presentBoxCounterContainer.IsInTransition
            );

            // Tutorial containers are looked up after Setup, and a null lookup skips the matching
            // wait.
            var tutorialModel = model.TutorialModel;
            tutorialModel.Setup();

            var tutorialContainer = PageContainer.Find(tutorialModel.TutorialContainerKey);
            if (tutorialContainer != null)
            {
                await UniTask.WaitWhile(() => tutorialContainer.IsInTransition);
            }

            var tutorialSubContainer = PageContainer.Find(tutorialModel.TutorialSubContainerKey);
            if (tutorialSubContainer != null)
            {
                // Also keeps waiting while IsTimeStopTutorial returns true, so the menu stays
                // closed for that whole tutorial.
                await UniTask.WaitWhile(() => tutorialSubContainer.IsInTransition || tutorialModel.IsTimeStopTutorial());
            }

            model.SetEnableMenuOpen(true);
        }

        /// <summary>
        /// Life gauge, combo, score and stage map views animate in, while the portal-key and
        /// present-box counters appear at once. Each Push result is discarded, and the caller
        /// tracks completion through IsInTransition instead.
        /// </summary>
        private void ProcessPush()
        {
            lifeGaugePageCounter.Push(model.InGameKeyData.LifeGaugeViewKey, true);
            comboCounterContainer.Push(model.ComboCounterViewKey, true);
            scoreContainer.Push(model.ScoreViewKey, true);
            stageMapContainer.Push(model.InGameKeyData.StageMapViewKey, true);
            portalKeyCounterPageContainer.Push(model.InGameKeyData.PortalKeyCounterViewKey, false);
            presentBoxCounterContainer.Push(model.InGameKeyData.PresentBoxCounterViewKey, false);
        }

        /// <summary>
        /// Runs in a single coroutine step. The main container is captured once here and handed to
        /// every state and option handler below.
        /// </summary>
        public override IEnumerator Initialize()
        {
            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);

            model.SetEnableMenuOpen(false);
            pageView.Initialize();

            // Covers players who join later, while Start covers those already present. Add ignores
            // an ID it already holds, so a player seen by both paths gets only one gauge.
            model.OnPlayerAdded
                .TakeUntilDestroy(this)
                .Subscribe(player =>
                {
                    pageView.PlayerIceShooterGaugeView.Add(player.Condition.ID, player.Transform, player.IceShooter, pageView.Canvas);
                });
            model.OnPlayerRemoved
                .TakeUntilDestroy(this)
                .Subscribe(player =>
                {
                    pageView.PlayerIceShooterGaugeView.Remove(player.Condition.ID);
                });

            model.CurrentGameState
                .TakeUntilDestroy(this)
                .Subscribe(state => { OnChangeGameState(mainPageContainer, state); });

            // DistinctUntilChanged stops repeated equal values from re-toggling the view, which
            // stays hidden while an event scene is on.
            model.IsOnEventScene
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(value => { pageView.SetViewActive(!value); });

            // Each unlock request is forwarded as a mission guide message built from the request's
            // data.
            model.OnUnlockRequested
                .TakeUntilDestroy(this)
                .Subscribe(messageData => { model.MissionGuidMessageRequest(new MissionGuidMessageData(0, messageData, false)); });

            model.TutorialModel.IngameTutorialEventTrigger.IsScreenCovered
                .TakeUntilDestroy(this)
                .Subscribe(
                    isScreenCovered =>
                    {
                        // Hides every tracked HUD container, but not pageView itself, while the
                        // tutorial covers the screen, and shows them again once it is uncovered.
                        foreach (var container in pageContainers)
                        {
                            container.gameObject.SetActive(!isScreenCovered);
                        }
                    });

            // The mission view is hidden on stage success and while the stage map menu is open,
            // and shown again when that menu closes.
            stageSuccessEvent.OnSuccessRecieved
                .TakeUntilDestroy(this)
                .Subscribe(_ => { pageView.SetMissionViewActive(false); });

            model.StageMapModel.OnOpenStageMapMenu
                .TakeUntilDestroy(this)
                .Subscribe(playerInput => { pageView.SetMissionViewActive(false); });

            model.StageMapModel.OnCloseStageMapMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ => { pageView.SetMissionViewActive(true); });

            // Open requests are dropped unless the state is Playing at that moment, so the option
            // page cannot stack over result or game-over pages.
            model.InGameOptionModel.OnOpenOptionMenu
                .TakeUntilDestroy(this)
                .Where(_ => model.CurrentGameState.Value == GameState.Playing)
                .Subscribe(_ => { mainPageContainer.Push(model.OptionKeyData.InGameOptionViewKey, true); });

            yield break;
        }

        /// <summary>
        /// Results push at once, Failed and GameOver wait for the main container first, and any
        /// other state is ignored.
        /// </summary>
        private void OnChangeGameState(PageContainer mainPageContainer, GameState state)
        {
            // The destroy token cancels the pending transition waits if the presenter goes away
            // first.
            var token = this.GetCancellationTokenOnDestroy();
            switch (state)
            {
                case GameState.Result:
                    mainPageContainer.Push(model.ResultKeyData.ResultViewKey, true);
                    break;

                case GameState.Failed:
                    FailedAsync(mainPageContainer, token).Forget();
                    break;

                case GameState.GameOver:
                    PushGameOverAsync(mainPageContainer, token).Forget();
                    break;
            }
        }

        /// <summary>
        /// Pops the top page only when more than one page exists, so the base page remains. It also
        /// skips the pop once the state has already moved on to GameOver.
        /// </summary>
        private async UniTask FailedAsync(PageContainer mainPageContainer, CancellationToken cancellationToken = default)
        {
            await UniTask.WaitWhile(() => mainPageContainer.IsInTransition, cancellationToken: cancellationToken);

            if (mainPageContainer.Pages.Count > 1 && model.CurrentGameState.Value != GameState.GameOver)
            {
                await mainPageContainer.Pop(false);
            }
        }

        /// <summary>
        /// Waits for any current main-container transition to end before the game-over page is
        /// pushed and awaited.
        /// </summary>
        private async UniTask PushGameOverAsync(PageContainer mainPageContainer, CancellationToken cancellationToken = default)
        {
            await UniTask.WaitWhile(() => mainPageContainer.IsInTransition, cancellationToken: cancellationToken);
            await mainPageContainer.Push(model.GameOverKeyData.GameOverViewKey, true);
        }

        /// <summary>
        /// Starts every pop at once without animation, then yields each frame until no container is
        /// still in transition.
        /// </summary>
        public override IEnumerator WillPopExit()
        {
            foreach (var container in pageContainers)
            {
                container.Pop(false);
            }

            yield return new WaitWhile(() => pageContainers.Any(x => x.IsInTransition));
        }

        /// <summary>
        /// Adds gauges for players already in the model when this object starts; later arrivals
        /// come through OnPlayerAdded.
        /// </summary>
        private void Start()
        {
            foreach (IPlayer player in model.Players)
            {
                pageView.PlayerIceShooterGaugeView.Add(player.Condition.ID, player.Transform, player.IceShooter, pageView.Canvas);
            }
        }

        /// <summary>
        /// Registers this presenter for the view's lifecycle events; OnDestroy removes it.
        /// </summary>
        private void Awake() { pageView.AddLifecycleEvent(this, 0); }

        private void OnDestroy()
        {
            pageContainers.Clear();
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
