/*
 * An asset that maps an equipment category to its panel name key and icon sprite. Costume uses a
 * single entry, while accessories are looked up in a list by AccessoryParts. Any type other than
 * Accessory gets the costume data, and accessoryParts is then ignored. Sprites are loaded
 * synchronously or asynchronously through the one AddressableAssetLoader this asset owns.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "EquipmentCategoryPanelsData", menuName = "Gardador/SBW/EquipmentCategoryPanelsData")]

    public class EquipmentCategoryPanelsData : ScriptableObject, IEquipmentCategoryPanelsData
    {
        [SerializeField]
        EquipmentCostumePanelData equipmentCostumePanelData;

        [SerializeField]
        List<EquipmentAccessoryPanelData> equipmentAccessoryPanelDataList = new List<EquipmentAccessoryPanelData>();

        /// <summary>
        /// One loader per asset instance, shared by the synchronous and asynchronous paths.
        /// </summary>
        readonly AddressableAssetLoader assetLoader = new AddressableAssetLoader();

        string CostumeNameEntryKey => equipmentCostumePanelData.NameEntryKey;

        Sprite CostumeIconSprite => assetLoader.Load(equipmentCostumePanelData.IconReferenceSprite);

        public string GetNameEntryKey(EquipmentType equipmentType, AccessoryParts accessoryParts)
            => equipmentType == EquipmentType.Accessory ? FindAccessoryNameEntryKey(accessoryParts) : CostumeNameEntryKey;

        public Sprite GetIconSprite(EquipmentType equipmentType, AccessoryParts accessoryParts)
            => equipmentType == EquipmentType.Accessory ? FindAccessoryIconSprite(accessoryParts) : CostumeIconSprite;

        public async UniTask<Sprite> GetIconSpriteAsync(EquipmentType equipmentType, AccessoryParts accessoryParts)
        {
            if (equipmentType == EquipmentType.Accessory)
            {
                // Find returns the first entry for this part. If nothing matches it returns null,
                // and reading IconReferenceSprite then throws NullReferenceException.
                var iconReference = equipmentAccessoryPanelDataList.Find(x => x.AccessoryParts == accessoryParts).IconReferenceSprite;

                return await assetLoader.LoadAsync(iconReference);
            }
            else
            {
                return await assetLoader.LoadAsync(equipmentCostumePanelData.IconReferenceSprite);
            }
        }

        /// <summary>
        /// Duplicate parts resolve to the first list entry; a missing part throws
        /// NullReferenceException, as in the icon lookup.
        /// </summary>
        string FindAccessoryNameEntryKey(AccessoryParts type)
        {
            return equipmentAccessoryPanelDataList.Find(x => x.AccessoryParts == type).NameEntryKey;
        }

        Sprite FindAccessoryIconSprite(AccessoryParts type)
        {
            var iconReference = equipmentAccessoryPanelDataList.Find(x => x.AccessoryParts == type).IconReferenceSprite;

            return assetLoader.Load(iconReference);
        }
    }
}
