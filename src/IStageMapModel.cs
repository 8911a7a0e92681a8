/*
 * Model behind the stage map menu: observables for opening, closing, entering, portal boot, area
 * start and warps, the open, close and enter calls themselves, game state, players, tutorial
 * events, and portal and condition lookups by PortalAddress.
 */
using System;
using UniRx;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{

    public interface IStageMapModel
    {
        /// <summary>
        /// Exposed so other code can add subscriptions to the same CompositeDisposable and have
        /// them disposed together.
        /// </summary>
        CompositeDisposable Disposables { get; }
        ICurrentArea CurrentArea { get; }
        IObservable<PlayerInput> OnOpenStageMapMenu { get; }
        IObservable<Unit> OnCloseStageMapMenu { get; }
        IObservable<Unit> OnPushEnterStageMapMenu { get; }
        IObservable<PortalAddress> OnBootTriggered { get; }
        IObservable<Unit> OnAreaStarted { get; }
        IObservable<WarpPortal> OnWarped { get; }
        IGameState GameState { get; }
        PortalData[] PortalDataArray { get; }
        IPlayerList PlayerList { get; }
        IInGameTutorialEvent InGameTutorialEvent { get; }
        bool IsShowMap { get; }
        bool IsOpened { get; }
        void OpenStageMapMenu(PlayerInput playerInput);
        void CloseStageMapMenu();
        void PushEnterStageMapMenu();
        IStageMapData GetStageMapData();
        Portal GetPortal(PortalAddress portalAddress);
        IPortalCondition GetCondition(PortalAddress portalAddress);
    }

}
