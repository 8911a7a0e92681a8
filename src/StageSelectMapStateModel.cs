/*
 * Holds the stage select map's shared phase as a reactive property starting at Standby, plus two
 * signal streams: one fired when map setup ends and one fired after players are updated.
 */
using System;
using System.Linq;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class StageSelectMapStateModel : IStageSelectMapStateSetter, IStageSelectMapState
    {
        private readonly ReactiveProperty<StageSelectMapState> current =
            new ReactiveProperty<StageSelectMapState>(StageSelectMapState.Standby);
        private readonly Subject<Unit> onExitSetupStageSelectMap = new Subject<Unit>();
        private readonly Subject<Unit> onPostUpdatePlayers = new Subject<Unit>();

        [Inject] private IPlayerInputAssigner playerInputAssigner;
        [Inject] private IStageSelectMapPlayerList playerList;

        public IReadOnlyReactiveProperty<StageSelectMapState> Current => current;
        public IObservable<Unit> OnExitSetupStageSelectMap => onExitSetupStageSelectMap;
        public IObservable<Unit> OnPostUpdatePlayers => onPostUpdatePlayers;

        /// <summary>
        /// Setting the state it already holds sends no new notification, because ReactiveProperty
        /// skips equal values by default.
        /// </summary>
        public void SetState(StageSelectMapState state) => current.Value = state;
        public void ExitSetupStageSelectMap() => onExitSetupStageSelectMap.OnNext(Unit.Default);
        public void PostUpdatePlayers() => onPostUpdatePlayers.OnNext(Unit.Default);
        /// <summary>
        /// Counts listed players when any exist; otherwise it falls back to assigned inputs, so two
        /// inputs before players appear still count as multiplayer.
        /// </summary>
        public bool IsMultiPlay()
        {
            if (!playerList.Players.Any())
                return playerInputAssigner.GetAssingedCount() > 1;

            return playerList.Players.Count > 1;
        }
    }
}
