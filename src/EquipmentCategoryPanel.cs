/*
 * Holds the visual state of one equipment category button: the equipment type and accessory part
 * it stands for, its localized name, a selection frame, a badge and an icon whose tint follows
 * selection. Each setter touches one serialized component, so a caller that changes selection
 * calls SetEnableSelectionFrame and SetIconColor separately.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Gardador.SBW {

    /// <summary>
    /// カテゴリーボタンパネル
    /// </summary>
    public class EquipmentCategoryPanel : MonoBehaviour, IEquipmentCategoryPanelSetter, IEquipmentCategoryPanel {
        [SerializeField]
        private EquipmentType equipmentType;
        public EquipmentType EquipmentType => equipmentType;

        [SerializeField]
        private AccessoryParts accessoryParts;
        public AccessoryParts AccessoryParts => accessoryParts;
        [SerializeField]
        private Image selectionFrameImage;
        [SerializeField]
        private Image badgeImage;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private LocalizeString localizeString;
        [SerializeField]
        private Color selectedIconColor;
        [SerializeField]
        private Color deselectedIconColor;

        /// <summary>
        /// Overwrites the type and part assigned in the Inspector, so a panel reused at runtime
        /// reports whatever was last set here.
        /// </summary>
        public void SetType(EquipmentType equipmentType, AccessoryParts accessoryParts) {
            this.equipmentType = equipmentType;
            this.accessoryParts = accessoryParts;
        }

        public void SetEnableNameText(bool isEnable) {
            localizeString.SetEnableText(isEnable);
        }

        public void SetEntry(string entryKey) {
            localizeString.SetEntry(entryKey);
        }

        public void SetEnableSelectionFrame(bool isEnable) {
            selectionFrameImage.enabled = isEnable;
        }

        public void SetEnableBadgeImage(bool isEnable) {
            badgeImage.enabled = isEnable;
        }

        public void SetIcon(Sprite sprite) {
            iconImage.sprite = sprite;
        }

        /// <summary>
        /// Selection only swaps the icon tint between the two serialized colors; the frame is
        /// toggled separately.
        /// </summary>
        public void SetIconColor(bool isSelected) {
            iconImage.color = isSelected ? selectedIconColor : deselectedIconColor;
        }
    }
}
