/*
 * Two observables: one for a stage failure, one for game over.
 */
using System;
using UniRx;

namespace Gardador.SBW
{

    public interface IStageFailedEvent
    {
        IObservable<Unit> OnFailedRecieved { get; }
        IObservable<Unit> OnGameOverRecieved { get; }
    }

}
