/*
 * Accessory panel data: the base name key and icon reference, plus the AccessoryParts value used
 * to find this entry.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [System.Serializable]
    public class EquipmentAccessoryPanelData : EquipmentPanelDataBase
    {
        [SerializeField]
        AccessoryParts accessoryParts;

        public AccessoryParts AccessoryParts => accessoryParts;
    }
}
