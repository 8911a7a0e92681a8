/*
 * Observable that sends the check point that was triggered.
 */
using System;

namespace Gardador.SBW
{
    public interface ICheckPointEnterEvent
    {
        IObservable<ICheckPoint> OnTriggered { get; }
    }
}
