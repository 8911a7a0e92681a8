/*
 * Signals a stage continue through an observable and exposes an IsContinue flag.
 */
using System;
using UniRx;

namespace Gardador.SBW
{

    public interface IStageContinueEvent
    {
        IObservable<Unit> OnRecieved { get; }
        bool IsContinue { get; }
    }

}
