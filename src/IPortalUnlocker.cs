/*
 * Checks or attempts a portal unlock request, and inherits the success and failure streams.
 */
namespace Gardador.SBW
{
    public interface IPortalUnlocker : IPortalUnlockerObservable
    {
        bool IsUnlockable(PortalUnlockRequest request);
        
        bool TryPortalUnlock(PortalUnlockRequest request);
    }
}
