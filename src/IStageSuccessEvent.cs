/*
 * Two payload-free streams for a stage: one for success and one for the result.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IStageSuccessEvent
    {
        IObservable<Unit> OnSuccessRecieved { get;}
        IObservable<Unit> OnResultRecieved { get;}
    }
}
