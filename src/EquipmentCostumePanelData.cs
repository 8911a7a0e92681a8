/*
 * Costume panel data; it adds nothing to the base name key and icon reference.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [System.Serializable]
    public class EquipmentCostumePanelData : EquipmentPanelDataBase
    {
        
    }
}
