/*
 * A single dialog button that stores its type and exposes its UIButton. It switches its selection
 * frame, enabled state and localized label entry. Selection colour is applied to both its image
 * and its label. YesNoDialogModalView calls the frame and colour setters whenever the selected
 * index changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class YesNoDialogButton : MonoBehaviour, IYesNoDialogButtonSetter, IYesNoDialogButton
    {
        [SerializeField]
        private YesNoDialogButtonType type;

        [SerializeField]
        private UIButton button = default!;

        [SerializeField]
        private Image buttonImage = default!;

        [SerializeField]
        private Image selectionFrameImage = default!;

        [SerializeField]
        private TMP_Text labelText = default!;

        [SerializeField]
        private LocalizeString localizeString = default!;

        [SerializeField]
        private Color selectColor;

        [SerializeField]
        private Color deselectColor;

        public IUIButtonSetter Button => button;

        public void SetType(YesNoDialogButtonType type) => this.type = type;

        public void SetEnableSelectionFrame(bool isEnable)
        {
            selectionFrameImage.enabled = isEnable;
        }

        public void SetLabelTextEntry(string entryName)
        {
            localizeString.SetEntry(entryName);
        }

        public void SetEnableButton(bool isEnable)
        {
            // Only the UIButton component is turned off; the object stays visible.
            button.enabled = isEnable;
        }

        public void SetColor(bool isSelected)
        {
            // The same colour goes to the background image and the label text.
            var color = isSelected ? selectColor : deselectColor;
            buttonImage.color = color;
            labelText.color = color;
        }
    }
}
