/*
 * Reactive current stage select map state, observables for leaving setup and after players update,
 * and a multiplayer check.
 */
using System;
using UniRx;

namespace Gardador.SBW
{

    public interface IStageSelectMapState
    {
        IReadOnlyReactiveProperty<StageSelectMapState> Current { get;  }
        IObservable<Unit> OnExitSetupStageSelectMap { get; }
        IObservable<Unit> OnPostUpdatePlayers { get; }
        bool IsMultiPlay();
    }

}
