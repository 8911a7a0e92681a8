/*
 * Adds setters for a slot's ability name, given as a localization entry key, its visibility, and
 * its icon.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IAbilitySlotButtonSetter : IAbilitySlotButton
    {
        void SetEntryAbilityName(string entryKey);

        void SetActiveAbilityName(bool isActive);

        void SetIconSprite(Sprite sprite);
    }
}
