/*
 * Serves the portal definitions of the stage named by the current area's world and stage. The
 * constructor builds an address index from GetDatas, so the index matches the stage current at
 * construction. GetDatas itself re-reads the current area on every call.
 */
using System.Collections.Generic;
using Zenject;

namespace Gardador.SBW
{
    public class PortalDataRepository : IPortalDataRepository
    {
        private IStageListData stageListData;
        private ICurrentArea currentArea;
        private Dictionary<PortalAddress, PortalData> dictionary = new Dictionary<PortalAddress, PortalData>();


        [Inject]
        public PortalDataRepository(IStageListData stageListData, ICurrentArea currentArea)
        {
            this.stageListData = stageListData;
            this.currentArea = currentArea;

            foreach (var data in GetDatas())
            {
                // Dictionary.Add throws if two portals in the stage share an address.
                dictionary.Add(data.Address, data);
            }
        }

        public PortalData GetData(PortalAddress address)
        {
            if (!dictionary.TryGetValue(address, out var portalData))
            {
                // Unknown addresses yield null; PortalUnlocker.IsUnlockable checks for it.
                return null;
            }

            return portalData;
        }

        public PortalData[] GetDatas()
        {
            int world = currentArea.World;
            int stage = currentArea.Stage;

            // A missing stage structure or a missing portal list gives an empty array instead of
            // null.
            return stageListData.GetStructure(world, stage)?.PortalDatas ?? System.Array.Empty<PortalData>();
        }
    }
}
