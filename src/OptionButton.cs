/*
 * A UI option button that stores its OptionButtonType, sets its label through a localization
 * entry, switches its text between the selected and deselected colours, and turns its UIButton
 * component on or off.
 */
using TMPro;
using UnityEngine;

namespace Gardador.SBW
{
    public class OptionButton : MonoBehaviour, IOptionButtonSetter, IOptionButton
    {
        [SerializeField]
        private OptionButtonType type;
        [SerializeField]
        private UIButton button;
        [SerializeField]
        private LocalizeString localizeString;
        [SerializeField]
        private TMP_Text text;
        [SerializeField]
        private Color selectedColor;
        [SerializeField]
        private Color deselectedColor;

        public IUIButtonSetter Button => button;

        public void SetType(OptionButtonType type)
        {
            // Overwrites the value set in the inspector for this instance.
            this.type = type;
        }

        /// <summary>
        /// The text is a localization entry name.
        /// </summary>
        public void SetLabelText(string text)
        {
            localizeString.SetEntry(text);
        }

        public void SetColor(bool isSelect)
        {
            text.color = isSelect ? selectedColor : deselectedColor;
        }

        public void SetEnableButton(bool isEnable)
        {
            // Only the UIButton component is switched; the GameObject and its label stay active
            // and visible.
            button.enabled = isEnable;
        }
    }
}
