/*
 * Sets the frame, icon and optional equipment image of one ability slot. When the slot has no
 * equipment image, its color and enable calls do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class AbilityPanel : MonoBehaviour, IAbilityPanelSetter
    {
        [SerializeField] private Image frameImage;
        [SerializeField] private Image iconImage;
        [SerializeField] private Image equipmentImage;

        public void SetIconColor(Color color)
        {
            iconImage.color = color;
        }

        public void SetFrameColor(Color color)
        {
            frameImage.color = color;
        }

        public void SetEquipmentImageColor(Color color)
        {
            if (equipmentImage == null) { return; }
            equipmentImage.color = color;
        }

        public void SetEnableFrame(bool isEnabled)
        {
            frameImage.enabled = isEnabled;
        }

        public void SetEnableEquipmentImage(bool isEnabled)
        {
            if (equipmentImage == null) { return; }
            equipmentImage.enabled = isEnabled;
        }

        /// <summary>
        /// A null sprite also disables the icon image, so clearing the sprite hides the icon
        /// instead of drawing an empty image.
        /// </summary>
        public void SetIconSprite(Sprite sprite)
        {
            iconImage.sprite = sprite;
            iconImage.enabled = sprite != null;
        }
    }
}
