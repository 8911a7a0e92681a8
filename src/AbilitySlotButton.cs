/*
 * Displays one ability slot: its icon, either a localized ability name or an empty-slot label, a
 * selection frame, and colors for the selected and deselected states. Presenters drive it through
 * IAbilitySlotButtonSetter and reach the underlying UIButton through Button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

namespace Gardador.SBW
{
    public class AbilitySlotButton :
        MonoBehaviour, IAbilitySlotButtonSetter, IAbilitySlotButton
    {
        /// <summary>
        /// Holds a pair of colors picked by selection state: true returns selectedColor, false
        /// returns deselectedColor.
        /// </summary>
        [Serializable]
        public class ColorState
        {
            [SerializeField]
            Color selectedColor;

            [SerializeField]
            Color deselectedColor;

            public Color GetColor(bool isSelected)
            {
                if (!isSelected) return deselectedColor;

                return selectedColor;
            }
        }

        [SerializeField]
        int index;

        [SerializeField]
        UIButton button;

        [SerializeField]
        AbilityPanel abilityPanel;

        [SerializeField]
        Image selectionFrameImage;

        [SerializeField]
        TMP_Text abilityNameText;

        [SerializeField]
        TMP_Text emptyAbilityNameText;

        [SerializeField]
        LocalizeString abilityNameLocalizeStting;

        [SerializeField]
        ColorState frameColor;

        [SerializeField]
        ColorState abilityNameTextColor;

        [SerializeField]
        ColorState emptyAbilityNameTextColor;

        [SerializeField]
        Sprite emptySlotSprite;

        public IUIButtonSetter Button => button;

        public void SetIndex(int index) => this.index = index;

        public void SetEnableSelectionFrame(bool isEnable) => selectionFrameImage.enabled = isEnable;

        public void SetEntryAbilityName(string entryKey) => abilityNameLocalizeStting.SetEntry(entryKey);

        /// <summary>
        /// Exactly one of the two name texts is visible: true shows the ability name, false shows
        /// the empty-slot text.
        /// </summary>
        public void SetActiveAbilityName(bool isActive)
        {
            abilityNameText.gameObject.SetActive(isActive);
            emptyAbilityNameText.gameObject.SetActive(!isActive);
        }

        /// <summary>
        /// Both texts are recolored whether visible or not, so switching them with
        /// SetActiveAbilityName needs no further SetColor call.
        /// </summary>
        public void SetColor(bool isSelected)
        {
            abilityPanel.SetFrameColor(frameColor.GetColor(isSelected));
            abilityNameText.color = abilityNameTextColor.GetColor(isSelected);
            emptyAbilityNameText.color = emptyAbilityNameTextColor.GetColor(isSelected);
        }

        public void SetIconSprite(Sprite sprite)
        {
            // A null sprite is replaced by emptySlotSprite, so the icon is never left blank.
            abilityPanel.SetIconSprite(sprite ==  null ? emptySlotSprite : sprite);
        }
    }
}
