/*
 * Sets an equipment panel's frame and image colors, their enabled states, and its icon sprite.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEquipmentPanelSetter
    {
        void SetFrameColor(Color color);
        void SetEquipmentImageColor(Color color);

        void SetEnableFrame(bool isEnabled);
        void SetEnableEquipmentImage(bool isEnabled);

        void SetIconSprite(Sprite sprite);
    }
}
