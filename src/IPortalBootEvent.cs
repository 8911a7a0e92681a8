/*
 * Boot and sleep notifications for portals, keyed by PortalAddress; the trigger side declares one
 * Notify method for each stream.
 */
using System;

namespace Gardador.SBW
{
    public interface IPortalBootEvent
    {
        IObservable<PortalAddress> OnSleepTriggered { get; }
        IObservable<PortalAddress> OnBootTriggered { get; }
    }

    public interface IPortalBootEventTrigger : IPortalBootEvent
    {
        void NotifySleep(PortalAddress address);
        void NotifyBoot(PortalAddress address);
    }
}
