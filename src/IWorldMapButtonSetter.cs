/*
 * Shows or hides a world map button, toggles its selection frame and sets its sprite.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IWorldMapButtonSetter : IWorldMapButton
    {
        void SetActive(bool isActive);
        void SetSelectionFrameEnable(bool isEnable);
        void SetImageSprite(Sprite sprite);
    }
}
