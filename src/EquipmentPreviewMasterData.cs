/*
 * Bundles the settings for the equipment preview: the preview prefab, a separate lights prefab and
 * a two-component integer texture size. All are set in the editor and read through
 * IEquipmentPreviewMasterData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "EquipmentPreviewMasterData",
        menuName = "Gardador/SBW/Preview/EquipmentPreviewMasterData")]
    public class EquipmentPreviewMasterData : ScriptableObject, IEquipmentPreviewMasterData
    {
        public EquipmentPreview EquipmentPreviewPrefab => equipmentPreviewPrefab;
        public GameObject EquipmentPreviewLightsPrefab => equipmentPreviewLightsPrefab;
        public Vector2Int TextureSize => textureSize;
        
        [SerializeField] private EquipmentPreview equipmentPreviewPrefab;
        [SerializeField] private GameObject equipmentPreviewLightsPrefab;
        [SerializeField] private Vector2Int textureSize;
    }
}
