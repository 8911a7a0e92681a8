/*
 * Passes each entered checkpoint from Notify to every current OnTriggered subscriber, through one
 * UniRx subject that keeps no history.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// チェックポイント進入イベント
    /// </summary>
    public class CheckPointEnterEvent : ICheckPointEnterEventTrigger, ICheckPointEnterEvent
    {
        private readonly Subject<ICheckPoint> onTriggered = new();
        public IObservable<ICheckPoint> OnTriggered => onTriggered;
        public void Notify(ICheckPoint id)
        {
            onTriggered.OnNext(id);
        }
    }
}
