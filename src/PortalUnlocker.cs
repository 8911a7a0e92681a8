/*
 * Spends key items from the shared inventory to unlock a portal and reports each attempt on a
 * success or failure stream. IsUnlockable compares the portal data's required key count with how
 * many of that key item the inventory holds. TryPortalUnlock first refuses portals that are
 * already unlocked. On success it marks the shared PortalCondition unlocked, removes the keys and
 * emits success; otherwise it emits failure. Dispose disposes both subjects and drops the injected
 * references, so it must be the last call.
 */
using System;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class PortalUnlocker : IPortalUnlocker, IPortalUnlockerObservable, IDisposable
    {
        private readonly Subject<PortalUnlockRequest> onRequestSuccess = new Subject<PortalUnlockRequest>();
        public IObservable<PortalUnlockRequest> OnRequestSuccess => onRequestSuccess;

        private readonly Subject<PortalUnlockRequest> onRequestFailed = new Subject<PortalUnlockRequest>();
        public IObservable<PortalUnlockRequest> OnRequestFailed => onRequestFailed;


        [Inject] private IPortalDataRepository dataRepository;
        [Inject] private IPortalConditionRepository portalConditionRepository;
        [Inject] private ISharedPlayerFieldItemInventory sharedInventory;


        public bool IsUnlockable(PortalUnlockRequest request)
        {
            PortalAddress address = request.Address;
            PortalData portalData = dataRepository.GetData(address);

            if (portalData == null)
            {
                // A request for an address with no portal data is never unlockable.
                return false;
            }

            ItemID requiredKeyItem = portalData.UnlockKey;
            int requiredItemCount = portalData.RequiredKeyCount;
            int hasItemCount = sharedInventory.GetItemCount(requiredKeyItem);

            // Example: 3 required with 5 held gives true; 3 held also passes because the test is
            // less-or-equal; 2 held gives false.
            return requiredItemCount <= hasItemCount;
        }

        public bool TryPortalUnlock(PortalUnlockRequest request)
        {
            PortalAddress address = request.Address;
            IPortalConditionSetter condition = portalConditionRepository.GetCondition(address);

            // An already unlocked portal returns false without emitting on the failure stream.
            if (condition.IsUnlocked.Value)
            {
                return false;
            }

            if (IsUnlockable(request))
            {
                // The data is read again here; IsUnlockable has just shown it is not null.
                PortalData portalData = dataRepository.GetData(address);
                ItemID requiredKeyItem = portalData.UnlockKey;
                int requiredItemCount = portalData.RequiredKeyCount;

                // The condition is marked unlocked before the keys are removed and before success
                // subscribers run, so those subscribers already see IsUnlocked as true.
                condition.SetIsUnlocked(true);
                sharedInventory.Remove(requiredKeyItem, requiredItemCount);
                onRequestSuccess.OnNext(request);

                return true;
            }
            else
            {
                onRequestFailed.OnNext(request);

                return false;
            }
        }

        public void Dispose()
        {
            onRequestSuccess.Dispose();
            onRequestFailed.Dispose();

            dataRepository = null;
            portalConditionRepository = null;
            sharedInventory = null;
        }
    }

    public class PortalUnlockRequest
    {
        public PortalAddress Address { get; }

        public PortalUnlockRequest(PortalAddress address)
        {
            Address = address;
        }
    }
}
