/*
 * Splits pause into a read side with enter and exit streams plus a flag, and a setter side that
 * raises them.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IPauseEvent
    {
        IObservable<Unit> OnPauseEnter { get; }
        IObservable<Unit> OnPauseExit { get; }

        bool IsPause { get; }
    }
    
    public interface IPauseEventSetter: IPauseEvent
    {
        void PauseEnter();
        void PauseExit();
    }
}
