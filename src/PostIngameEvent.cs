/*
 * A single Subject with no payload; Notify emits Unit.Default to whoever is subscribed to
 * OnTriggered at that moment.
 */
using UniRx;

namespace Gardador.SBW
{
    public class PostIngameEvent : IPostIngameEventTrigger, IPostIngameEvent
    {
        private readonly Subject<Unit> onTriggered = new Subject<Unit>();

        public System.IObservable<Unit> OnTriggered => onTriggered;

        public void Notify()
        {
            onTriggered.OnNext(Unit.Default);
        }
    }
}
