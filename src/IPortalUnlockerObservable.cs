/*
 * Reports unlock requests on two streams, one for successes and one for failures.
 */
using System;

namespace Gardador.SBW
{
    public interface IPortalUnlockerObservable
    {
        IObservable<PortalUnlockRequest> OnRequestSuccess { get; }
        IObservable<PortalUnlockRequest> OnRequestFailed { get; }
    }
}
