/*
 * Configures the world name view: frame colour, crest, hidden tom icon, name entry key, treasure
 * count against a maximum, alpha with optional animation, and the localized world number.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IWorldNameViewSetter
    {
        void SetFrameImageColor(Color color);
        void SetCrestImage(Sprite sprite);
        void SetEnableHiddenTomIcon(bool isActive);
        void SetWorldNameEntryKey(string entryKey);
        void SetTreasureCountText(int count, int maxCount);
        void SetAlpha(float value, bool isAnimation = false);
        void SetWorldNumberLocalize(int world);
    }
}
