/*
 * Observables for opening the option menu, its DipPopExit and PostPushEnter events, plus an open
 * flag.
 */
using System;
using UniRx;

namespace Gardador.SBW
{

    public interface IStageSelectMapOptionModel
    {
        IObservable<Unit> OnOpenOptionMenu { get; }
        IObservable<Unit> OnDipPopExitOptionMenu { get; }
        IObservable<Unit> OnPostPushEnterOptionMenu { get; }
        bool IsOpened { get; }
    }

}
