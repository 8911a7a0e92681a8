/*
 * A single Unit event stream, raised through the trigger side's Notify.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IPostIngameEvent
    {
        IObservable<Unit> OnTriggered { get; }
    }

    public interface IPostIngameEventTrigger : IPostIngameEvent
    {
        void Notify();
    }
}
