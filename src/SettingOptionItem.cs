/*
 * Draws one row of the settings menu from a SettingOptionItemContent snapshot. SetContent first
 * hides every optional widget. It then applies the label, arrows and check mark, and finally
 * switches on the one widget the item type needs: localized text, raw text, a toggle frame, or a
 * volume slider with its number. SettingOptionItemContent is built from a mutable BuildData object
 * whose values its constructor copies once; after that only the text keys, raw text and toggle
 * state can be reassigned.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class SettingOptionItem : MonoBehaviour, ISettingOptionItemSetter
    {
        public IUIButtonSetter Button { get => button; }

        [SerializeField]
        UIButton button = default;
        [SerializeField]
        LocalizeString itemText = default;
        [SerializeField]
        Slider soundSlider = default;
        [SerializeField]
        TMP_Text soundValueText = default;
        [SerializeField]
        LocalizeString contentText = default;
        [SerializeField]
        TMP_Text nonLocalizedContentText = default;
        [SerializeField]
        GameObject leftArrow = default;
        [SerializeField]
        GameObject rightArrow = default;
        [SerializeField]
        GameObject toggleFrame = default;
        [SerializeField]
        GameObject toggleCheckMark = default;

        /// <summary>
        /// Can be called again on the same row. Because every optional widget is switched off
        /// first, moving a row from one item type to another leaves no widget of the old type
        /// showing. An ItemType value outside the seven cases falls to default and shows only the
        /// label, arrows and check mark.
        /// </summary>
        public void SetContent(SettingOptionItemContent content)
        {
            // 構築していない値は非アクティブにしておく
            // アクティブ状態はボタンの活性状態に影響し、非選択時にボタン上に生成されるエフェクトの位置が意図とズレるため
            contentText.gameObject.SetActive(false);
            nonLocalizedContentText.gameObject.SetActive(false);

            toggleFrame.SetActive(false);

            soundSlider.gameObject.SetActive(false);
            soundValueText.gameObject.SetActive(false);

            {
                // These apply to every item type. For non-toggle rows toggleCheckMark still
                // follows ToggleCheck, which the builder leaves at false for them.
                itemText.SetEntry(content.ItemTextEntryKey);
                leftArrow.SetActive(content.IsActiveLeftArrow);
                rightArrow.SetActive(content.IsActiveRightArrow);
                toggleCheckMark.SetActive(content.ToggleCheck);
            }

            switch (content.ItemType)
            {
                case ItemType.Difficulty:
                    SetContentText(content.ContentTextKey);
                    break;
                case ItemType.Fullscreen:
                    SetToggle(content.ToggleCheck);
                    break;
                case ItemType.Resolution:
                    SetNonLocalizedContextText(content.NonLocalizedText);
                    break;
                case ItemType.Sound:
                    SetSlider(content.SoundValue);
                    break;
                case ItemType.TextLanguage:
                    SetContentText(content.ContentTextKey);
                    break;
                case ItemType.VoiceLanguage:
                    SetContentText(content.ContentTextKey);
                    break;
                case ItemType.Vsync:
                    SetToggle(content.ToggleCheck);
                    break;
                default:
                    break;
            }
        }

        private void SetContentText(string contentKey)
        {
            contentText.gameObject.SetActive(true);
            contentText.SetEntry(contentKey);
        }

        /// <summary>
        /// One integer drives both the slider position and the displayed number. Unity's Slider
        /// keeps value inside its own min and max range, while the text shows the integer as given.
        /// </summary>
        private void SetSlider(int value)
        {
            soundSlider.gameObject.SetActive(true);
            soundValueText.gameObject.SetActive(true);

            soundSlider.value = value;
            soundValueText.SetText($"{value}");
        }

        /// <summary>
        /// The check mark was already set in SetContent; what only toggle rows turn on here is the
        /// frame.
        /// </summary>
        private void SetToggle(bool value)
        {
            toggleFrame.SetActive(true);
            toggleCheckMark.SetActive(value);
        }

        /// <summary>
        /// Shows text as given with no localization lookup, such as the resolution string built by
        /// the content builder.
        /// </summary>
        private void SetNonLocalizedContextText(string text)
        {
            nonLocalizedContentText.gameObject.SetActive(true);
            nonLocalizedContentText.text = text;
        }

        /// <summary>
        /// Picks which widget SetContent activates and which factory the builder calls in
        /// RefreshContent.
        /// </summary>
        public enum ItemType
        {
            Difficulty,
            Sound,
            TextLanguage,
            VoiceLanguage,
            Fullscreen,
            Resolution,
            Vsync,
        }
    }

    /// <summary>
    /// Snapshot of one row. ItemType, label key, sound parameter, sound value, sound button type
    /// and arrow flags are fixed at construction. Content keys, raw text, toggle state, guide and
    /// caption keys stay publicly settable.
    /// </summary>
    public class SettingOptionItemContent
    {
        /// <summary>
        /// Filled with an object initializer. Properties left unset stay null, 0 or false, or the
        /// first enum member, which for ItemType is Difficulty.
        /// </summary>
        public class BuildData
        {
            public SettingOptionItem.ItemType ItemType { get; set; }
            public string ItemTextEntryKey { get; set; }
            public string ContentTextKey { get; set; }
            public string NonLocalizedText { get; set; }
            public string SoundVolumeParameterName { get; set; }
            public int SoundValue { get; set; }
            public SoundOptionButtonType SoundOptionButtonType { get; set; }
            public bool IsActiveLeftArrow { get; set; }
            public bool IsActiveRightArrow { get; set; }
            public bool ToggleCheck { get; set; }
            public string GuideTextEntryKey { get; set; }
            public string CaptionTextEntryKey { get; set; }
        }

        public SettingOptionItem.ItemType ItemType { get; private set; }
        public string ItemTextEntryKey { get; private set; }
        public string ContentTextKey { get; set; }
        public string NonLocalizedText { get; set; }
        public string SoundVolumeParameterName { get; private set; }
        public int SoundValue { get; private set; }
        public SoundOptionButtonType SoundOptionButtonType { get; private set; }
        public bool IsActiveLeftArrow { get; private set; }
        public bool IsActiveRightArrow { get; private set; }
        public bool ToggleCheck { get; set; }
        public string GuideTextEntryKey { get; set; }
        public string CaptionTextEntryKey { get; set; }

        /// <summary>
        /// Copies each BuildData property one by one, so later changes to the BuildData object do
        /// not reach this instance. A new property needs a line here as well as in both property
        /// lists.
        /// </summary>
        public SettingOptionItemContent(BuildData data)
        {
            ItemType = data.ItemType;
            ItemTextEntryKey = data.ItemTextEntryKey;
            ContentTextKey = data.ContentTextKey;
            NonLocalizedText = data.NonLocalizedText;
            SoundVolumeParameterName = data.SoundVolumeParameterName;
            SoundOptionButtonType = data.SoundOptionButtonType;
            SoundValue = data.SoundValue;
            IsActiveLeftArrow = data.IsActiveLeftArrow;
            IsActiveRightArrow = data.IsActiveRightArrow;
            ToggleCheck = data.ToggleCheck;
            GuideTextEntryKey = data.GuideTextEntryKey;
            CaptionTextEntryKey = data.CaptionTextEntryKey;
        }
    }
}
