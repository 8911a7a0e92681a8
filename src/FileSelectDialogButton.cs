/*
 * Shows one button of the file select dialog: a localized label, a selection frame, and a
 * background image and label that share one tint depending on selection.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Gardador.SBW {

    /// <summary>
    /// 選択ダイアログボタン
    /// </summary>
    public class FileSelectDialogButton : MonoBehaviour, IFileSelectDialogButtonSetter, IFileSelectDialogButton {
        [SerializeField]
        private FileSelectDialogButtonType type;
        [SerializeField]
        private UIButton button;
        public IUIButtonSetter Button => button;

        [SerializeField]
        private Image buttonImage;
        [SerializeField]
        private Image selectionFrameImage;
        [SerializeField]
        private TMP_Text labelText;
        [SerializeField]
        private LocalizeString localizeString;
        [SerializeField]
        private Color selectColor;
        [SerializeField]
        private Color deselectColor;

        /// <summary>
        /// Overwrites the serialized type with the given one.
        /// </summary>
        public void SetType(FileSelectDialogButtonType type) {
            this.type = type;
        }

        public void SetEnableSelectionFrame(bool isEnable) {
            selectionFrameImage.enabled = isEnable;
        }

        public void SetLabelTextEntry(string entryName) {
            localizeString.SetEntry(entryName);
        }

        /// <summary>
        /// Only the UIButton component's enabled flag changes; the label and images keep showing.
        /// </summary>
        public void SetEnableButton(bool isEnable) {
            button.enabled = isEnable;
        }

        /// <summary>
        /// Button image and label text always get the same color, selectColor or deselectColor.
        /// </summary>
        public void SetColor(bool isSelected) {
            var color = isSelected ? selectColor : deselectColor;
            buttonImage.color = color;
            labelText.color = color;
        }
    }
}
