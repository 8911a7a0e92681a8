/*
 * Acts as a hub for four portal event streams: entering a warp portal, entering a goal portal, a
 * sleep request and a boot request. Each stream is a Subject exposed as an IObservable and fed by
 * its matching Notify method. Subjects push synchronously, so subscribers run inside the Notify
 * call. Only subscribers already attached receive a value; nothing is replayed.
 */
using UniRx;

namespace Gardador.SBW
{
    public class PortalEvent : IPortalEnterEventTrigger, IPortalEnterEvent, IPortalBootEventTrigger, IPortalBootEvent
    {
        private readonly Subject<WarpPortal> onEnterWarpPortal = new Subject<WarpPortal>();
        public System.IObservable<WarpPortal> OnEnterWarpPortal => onEnterWarpPortal;

        private readonly Subject<GoalPortal> onEnterGoalPortal = new Subject<GoalPortal>();
        public System.IObservable<GoalPortal> OnEnterGoalPortal => onEnterGoalPortal;

        /// <summary>
        /// PortalConditionUpdater subscribes to the sleep and boot streams and turns them into
        /// IsBooted changes.
        /// </summary>
        private readonly Subject<PortalAddress> onSleepTriggered = new Subject<PortalAddress>();
        public System.IObservable<PortalAddress> OnSleepTriggered => onSleepTriggered;

        private readonly Subject<PortalAddress> onBootTriggered = new Subject<PortalAddress>();
        public System.IObservable<PortalAddress> OnBootTriggered => onBootTriggered;


        public void NotifyEnterGoalPortal(GoalPortal portal)
        {
            onEnterGoalPortal.OnNext(portal);
        }

        public void NotifyEnterWarpPortal(WarpPortal portal)
        {
            onEnterWarpPortal.OnNext(portal);
        }

        public void NotifySleep(PortalAddress address)
        {
            onSleepTriggered.OnNext(address);
        }

        public void NotifyBoot(PortalAddress address)
        {
            onBootTriggered.OnNext(address);
        }
    }
}
