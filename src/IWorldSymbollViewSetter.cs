/*
 * Sets the symbol's image, name entry key and world number, and plays its show or hide animation,
 * with an option to skip the animation.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IWorldSymbollViewSetter
    {
        void SetSymbolImage(Sprite sprite);
        void SetWorldNameEntryKey(string entryKey);
        void PlayShowAnimation(bool isPlayAnimation = true);
        void PlayHideAnimation(bool isPlayAnimation = true);
        void SetWorldNumberText(int world);
    }
}
