/*
 * Applies colors, visibility and an icon sprite to the frame, icon and equipment images of one
 * equipment panel; EquipmentListButton uses it to tint selection.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Gardador.SBW {

    /// <summary>
    /// 装備パネル
    /// </summary>
    public class EquipmentPanel : MonoBehaviour, IEquipmentPanelSetter {
        [SerializeField]
        private Image frameImage;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Image equipmentImage;

        public void SetFrameColor(Color color) {
            frameImage.color = color;
        }

        public void SetEquipmentImageColor(Color color) {
            equipmentImage.color = color;
        }

        public void SetEnableFrame(bool isEnabled) {
            frameImage.enabled = isEnabled;
        }

        public void SetEnableEquipmentImage(bool isEnabled) {
            equipmentImage.enabled = isEnabled;
        }

        public void SetIconSprite(Sprite sprite) {
            iconImage.sprite = sprite;
            // A null sprite disables the icon image so the Image does not draw a plain rectangle;
            // any non-null sprite re-enables it.
            iconImage.enabled = (sprite != null);
        }
    }
}
