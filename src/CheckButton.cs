/*
 * Check button that shows a localized label, toggles its check mark and can switch its UIButton
 * component on or off, exposing that component through Button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    /// <summary>
    /// チェックボタン
    /// </summary>
    public class CheckButton : MonoBehaviour, ICheckButtonSetter, ICheckButton
    {
        [SerializeField]
        private LocalizeString localizeString;
        [SerializeField]
        private UIButton button;
        public IUIButtonSetter Button => button;

        [SerializeField]
        private Image checkImage;

        /// <summary>
        /// ボタンのラベルテキストを設定する
        /// </summary>
        /// <param name="entryName"> エントリ名</param>
        public void SetLabelText(string entryName)
        {
            // Hands the entry name to the LocalizeString component, which refreshes the label from
            // that entry.
            localizeString.RefreshString(entryName);
        }

        /// <summary>
        /// チェックイメージを有効化する
        /// </summary>
        public void SetEnableCheckImage(bool isEnabled)
        {
            checkImage.enabled = isEnabled;
        }

        public void SetEnableButton(bool isEnable)
        {
            // Only the UIButton component's enabled flag changes; the GameObject stays active and
            // visible.
            button.enabled = isEnable;
        }
    }
}
