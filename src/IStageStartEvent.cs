/*
 * Read-only stage start signal whose OnTriggered stream carries no payload.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IStageStartEvent
    {
        IObservable<Unit> OnTriggered { get; }
    }
}
