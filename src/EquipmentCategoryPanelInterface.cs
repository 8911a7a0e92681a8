/*
 * Describes an equipment category panel keyed by an EquipmentType and AccessoryParts pair. A
 * setter view controls its type, name text, selection frame, badge, icon and icon color. A data
 * source resolves name keys and icon sprites from that same pair, either synchronously or as a
 * UniTask.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEquipmentCategoryPanel
    {
        EquipmentType EquipmentType { get; }
        AccessoryParts AccessoryParts { get; }
    }

    public interface IEquipmentCategoryPanelSetter : IEquipmentCategoryPanel
    {
        void SetType(EquipmentType equipmentType, AccessoryParts accessoryParts);

        void SetEnableNameText(bool isEnable);

        void SetEntry(string entryKey);

        void SetEnableSelectionFrame(bool isEnable);
        void SetEnableBadgeImage(bool isEnable);

        void SetIcon(Sprite sprite);
        /// <summary>
        /// Takes a selection flag rather than a color, so the implementation picks the actual color
        /// for each state.
        /// </summary>
        void SetIconColor(bool isSelected);
    }

    public interface IEquipmentCategoryPanelsData
    {
        string GetNameEntryKey(EquipmentType equipmentType, AccessoryParts accessoryParts);

        Sprite GetIconSprite(EquipmentType equipmentType, AccessoryParts accessoryParts);
        UniTask<Sprite> GetIconSpriteAsync(EquipmentType equipmentType, AccessoryParts accessoryParts);
    }
}
