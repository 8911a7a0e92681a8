/*
 * Relays the stage-start signal: Notify pushes Unit synchronously to current OnTriggered
 * subscribers, with no replay.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public class StageStartEvent : IStageStartEventTrigger, IStageStartEvent
    {
        private readonly Subject<Unit> onTriggered = new Subject<Unit>();
        public IObservable<Unit> OnTriggered => onTriggered;

        public void Notify()
        {
            onTriggered.OnNext(Unit.Default);
        }
    }
}
