/*
 * Central state for the in-game stage map menu. It tracks whether the menu is open and sends open,
 * close and enter-button events through subjects, while passing on data and events from injected
 * services such as portal boot, warps, area start and the tutorial. IsOpened guards opening and
 * closing, so repeated calls send nothing. Closing also ends the pause unless a time-stop tutorial
 * is running. Lookups for stage map data, portals and portal conditions go to the injected
 * repositories, keyed by the current world and stage or by portal address.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
    public class StageMapModel : IStageMapModel
    {
        [Inject] private IStageMapMasterData masterData = null!;

        [Inject] private ICurrentArea currentArea = null!;

        [Inject] private ICurrentAreaObject currentAreaObject = null!;

        [Inject] private IPauseEventSetter pauseEvent = null!;

        [Inject] private IPortalList portalList = null!;

        [Inject] private IPortalDataRepository portalDataRepository = null!;

        [Inject] private IPortalBootEvent portalBootEvent = null!;

        [Inject] private IGameState gameState = null!;

        [Inject] private IPortalConditionRepository portalConditionRepository = null!;

        [Inject] private IPlayerList playerList = null!;

        [Inject] private IAreaSequenceEvent areaSequenceEvent = null!;

        [Inject] private IInGameTutorialEvent inGameTutorialEvent = null!;

        [Inject] private IPortalEnterEvent portalEnterEvent = null!;

        [Inject] private ITutorialModel tutorialModel = null!;

        public IObservable<PortalAddress> OnBootTriggered => this.portalBootEvent.OnBootTriggered;

        public CompositeDisposable Disposables { get; } = new();

        public IObservable<PlayerInput> OnOpenStageMapMenu => this.onOpenStageMapMenu;

        public IObservable<Unit> OnCloseStageMapMenu => this.onCloseStageMapMenu;

        public IObservable<Unit> OnPushEnterStageMapMenu => this.onPushEnterStageMapMenu;

        public ICurrentArea CurrentArea => this.currentArea;

        public IGameState GameState => this.gameState;

        /// <summary>
        /// The repository is asked again on every access; the array is not cached here.
        /// </summary>
        public PortalData[] PortalDataArray => this.portalDataRepository.GetDatas();

        public IPlayerList PlayerList => this.playerList;

        public IObservable<Unit> OnAreaStarted => this.areaSequenceEvent.OnAreaStarted;

        /// <summary>
        /// Comparing with false means a null area object or a null Current gives false, so the map
        /// counts as showable only for a known area that is not a boss area.
        /// </summary>
        public bool IsShowMap => this.currentAreaObject?.Current?.IsBossArea == false;

        public IInGameTutorialEvent InGameTutorialEvent => this.inGameTutorialEvent;

        public IObservable<WarpPortal> OnWarped => this.portalEnterEvent.OnEnterWarpPortal;

        public bool IsOpened { get; private set; }

        private readonly Subject<PlayerInput> onOpenStageMapMenu = new();

        private readonly Subject<Unit> onCloseStageMapMenu = new();

        public readonly Subject<Unit> onPushEnterStageMapMenu = new();

        /// <summary>
        /// Only the first call while closed sends the event, and it hands the given PlayerInput to
        /// subscribers.
        /// </summary>
        public void OpenStageMapMenu(PlayerInput playerInput)
        {
            if (this.IsOpened)
            {
                return;
            }

            this.IsOpened = true;
            this.onOpenStageMapMenu.OnNext(playerInput);
        }

        public void CloseStageMapMenu()
        {
            if (!this.IsOpened)
            {
                return;
            }

            this.IsOpened = false;

            this.onCloseStageMapMenu.OnNext(Unit.Default);

            // During a time-stop tutorial the pause is left in effect; otherwise closing the menu
            // ends it. Opening does not pause anything here.
            if (!tutorialModel.IsTimeStopTutorial())
            {
                this.pauseEvent.PauseExit();
            }
        }

        public void PushEnterStageMapMenu() => this.onPushEnterStageMapMenu.OnNext(Unit.Default);

        /// <summary>
        /// The world and stage are read from the current area at the moment of the call, so the
        /// result follows any area change.
        /// </summary>
        public IStageMapData GetStageMapData() => this.masterData.Find(this.currentArea.World, this.currentArea.Stage);

        public Portal GetPortal(PortalAddress portalAddress) => this.portalList.GetPortal(portalAddress);

        public IPortalCondition GetCondition(PortalAddress portalAddress) => this.portalConditionRepository.GetCondition(portalAddress);
    }
}
