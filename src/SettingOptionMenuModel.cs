/*
 * Keeps the working state of a settings menu: difficulty, text-language and voice-language list
 * indices, plus a pending display state. Initialize copies these from the system option settings,
 * the localization system, the voice settings and the display manager's committed state. The two
 * OnSelect overloads then step indices from a horizontal axis or toggle display flags. Difficulty
 * and sound changes are written to the settings and audio mixer at once, while language indices
 * take effect only when ChangeLocale runs. The dirty checks compare the live values with the
 * menu's indices so callers can ask for confirmation, and GetDialogLocalVariablesDictionary
 * supplies that dialog's arguments.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Zenject;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    using Dictionary_string_object = Dictionary<string, object>;

    public class SettingOptionMenuModel : ISettingOptionMenuModelSetter, ISettingOptionMenuModel
    {
        [Inject] private IOptionModel optionModel;
        [Inject] private ISettingOptionItemContentBuilder contentBuilder;

        [Inject] private ITextLanguageOptionButtonsData textLanguageOptionButtonsData;

        [Inject] private IYesNoDialogUIKeyData yesNoDialogUIKeyData;
        [Inject] private ISystemOptionSettings                          systemOptionSettings;
        [Inject] private ISaveLoadEventSetter                           saveLoadEventSetter;
        [Inject] private IVoiceLocalizeSettings                         voiceLocalizeSettings;

        [Inject] private DisplaySettingManager displaySettingManager;
        
        /// <summary>
        /// Only stored and returned through SetLoading and IsLoading; no other member of this class
        /// reads it.
        /// </summary>
        private bool loading;

        /// <summary>
        /// The menu's editable copy of the display settings, exposed through a ref return so that
        /// assignments like DisplaySetting.vsync = ... write into this field itself.
        /// </summary>
        private DisplaySettingState displaySettingState;

        /// <summary>現在選択されているロケール（テキスト）</summary>
        private Locale SelectedLocale => TextLanguageOptionButtonsDataList[TextLanguageDataListIndex].Locale;

        public int DifficultyDataListIndex { get; private set; }
        public int TextLanguageDataListIndex  { get; private set; }
        public int VoiceLanguageDataListIndex  { get; private set; }

        public IOptionModel              OptionModel => optionModel;
        public ISettingOptionItemContentBuilder ContentBuilder     => contentBuilder;

        public IReadOnlyList<LanguageOptionButtonData> TextLanguageOptionButtonsDataList => textLanguageOptionButtonsData.TextLanguageDataList;
        public IReadOnlyList<VoiceLocale> VoiceLanguageOptionButtonsDataList => voiceLocalizeSettings.VoiceLocales;

        public IReadOnlyList<DifficultyType> DifficultyDataList => DifficultyData;

        public IYesNoDialogUIKeyData YesNoDialogUIKeyData => yesNoDialogUIKeyData;

        public ref DisplaySettingState DisplaySetting => ref displaySettingState;

        public void Initialize()
        {
            // Maps the stored difficulty to its position in DifficultyData, so Easy gives 0,
            // Normal 1 and Hard 2.
            DifficultyDataListIndex = DifficultyData.IndexOf(systemOptionSettings.Difficulty.Value);
            // Snapshots the current language positions; later the dirty checks recompute these
            // from the live settings and compare them with the possibly edited indices.
            TextLanguageDataListIndex = FindSelectedTextLanguageDataIndex();
            VoiceLanguageDataListIndex = FindSelectedVoiceLanguageDataIndex();
            // Pending display edits start from the committed state, which is what IsDisplayDirty
            // later measures them against.
            displaySettingState = displaySettingManager.CommittedState;
        }

        public float GetSoundVolume(string parameterName)
        {
            // GetFloat reports the exposed mixer parameter in decibels; a missing name logs a
            // warning and yields 0 dB.
            if (systemOptionSettings.AudioMixer.GetFloat(parameterName, out var decibel)) return decibel;

            Debug.LogWarning("not found parameterName in AudioMixer");

            return 0f;
        }

        /// <summary>
        /// Keys "0" and "1" are positional arguments for the confirmation text. Both languages
        /// changed gives {"0": text label, "1": voice label}; only voice gives {"0": voice label};
        /// any other case, including no change, gives {"0": text label}.
        /// </summary>
        public Dictionary_string_object GetDialogLocalVariablesDictionary()
        {
            var isTextLanguageDirty =IsTextLanguageDirty();
            var isVoiceLanguageDirty = IsVoiceLanguageDirty();

            // Both labels are resolved before branching, so both lookups run even when only one is
            // returned.
            var textLanguageString =
                GetDialogLanguageLabelVariable(textLanguageOptionButtonsData.FindTextLanguageLabelEntryName(SelectedLocale));
            var voiceLanguageString =
                GetDialogLanguageLabelVariable(VoiceLanguageOptionButtonsDataList[VoiceLanguageDataListIndex]
                    .LabelTextEntryName);
            
            // 言語設定が両方変わっている時
            if (isTextLanguageDirty && isVoiceLanguageDirty)
            {
                return new Dictionary_string_object
                {
                    {"0", textLanguageString},
                    {"1", voiceLanguageString},
                };
            }

            if (isVoiceLanguageDirty)
            {
                return new Dictionary_string_object
                {
                    {"0", voiceLanguageString},
                };
            }
            
            return new Dictionary<string, object>
            {
                {"0", textLanguageString},
            };
        }

        /// <summary>
        /// Builds a LocalizedString for the key in the text-language table, then reads the entry
        /// directly from the string database with the project's fallback rules; the null locale
        /// argument means the currently selected locale. Voice labels are looked up in this same
        /// table.
        /// </summary>
        private string GetDialogLanguageLabelVariable(string key)
        {
            var localizedStringTextKey = new LocalizedString
            {
                TableEntryReference = key,
                TableReference = textLanguageOptionButtonsData.TextLanguageTableReferenceName,
            };
            localizedStringTextKey.RefreshString();
            var tableReference = localizedStringTextKey.TableReference;
            var tableEntryReference = localizedStringTextKey.TableEntryReference;
           return LocalizationSettings.StringDatabase
               .GetTableEntry(tableReference, tableEntryReference, null, FallbackBehavior.UseProjectSettings)
               .Entry.Value;
        }
        
        /// <summary>言語設定が変更されているかを取得</summary>
        public bool IsTextLanguageDirty() => FindSelectedTextLanguageDataIndex() != TextLanguageDataListIndex;
        /// <summary>
        /// Because FindSelectedVoiceLanguageDataIndex returns 0 when no code matches, an unmatched
        /// current voice code compares as index 0.
        /// </summary>
        public bool IsVoiceLanguageDirty() => FindSelectedVoiceLanguageDataIndex() != VoiceLanguageDataListIndex;
        /// <summary>
        /// Passes the pending state to the display manager, which decides whether the resolution
        /// differs from what is committed.
        /// </summary>
        public bool IsDisplayDirty() => displaySettingManager.IsDisplayResolutionDirty(DisplaySetting);

        /// <summary>
        /// Only the sign of axisX matters: a positive value steps forward, and zero or a negative
        /// value steps back.
        /// </summary>
        public void OnSelect(SettingOptionItemContent content, float axisX)
        {
            switch (content.ItemType)
            {
                case SettingOptionItem.ItemType.Difficulty:
                    SetDifficultyDataListIndex(axisX);
                    break;
                case SettingOptionItem.ItemType.Sound:
                    SetSoundVolume(content,axisX);
                    break;
                case SettingOptionItem.ItemType.TextLanguage:
                    SetTextLanguageDataListIndex(axisX);
                    break;
                case SettingOptionItem.ItemType.VoiceLanguage:
                    SetVoiceLanguageDataListIndex(axisX);
                    break;
                case SettingOptionItem.ItemType.Resolution:
                    SetResolutionDataListIndex(axisX);
                    break;
                default:
                    Debug.LogWarning($"not found content.ItemType:{content.ItemType}");
                    break;
            }
        }

        public void OnSelect(SettingOptionItemContent content, bool submitPressed)
        {
            switch (content.ItemType)
            {
                case SettingOptionItem.ItemType.Fullscreen:
                    // Toggles between exclusive fullscreen and windowed; any other current mode
                    // becomes exclusive fullscreen. Item types other than Fullscreen and Vsync are
                    // ignored without a warning.
                    DisplaySetting.fullscreenMode = DisplaySetting.fullscreenMode == FullScreenMode.ExclusiveFullScreen
                        ? FullScreenMode.Windowed
                        : FullScreenMode.ExclusiveFullScreen;
                    break;
                case SettingOptionItem.ItemType.Vsync:
                    DisplaySetting.vsync = !DisplaySetting.vsync;
                    break;
            }
        }

        /// <summary>
        /// Resets only Difficulty and Sound items; every other item type logs a warning and stays
        /// as is.
        /// </summary>
        public void RestoreDefault(IReadOnlyList<SettingOptionItemContent> contents)
        {
            foreach (var itemType in contents.Select(content => content.ItemType))
            {
                switch (itemType)
                {
                    case SettingOptionItem.ItemType.Difficulty:
                        // Index 1 in DifficultyData is Normal.
                        SetDifficultyData(1);
                        break;
                    case SettingOptionItem.ItemType.Sound:
                        // A value of 1 is the top of the 0 to 1 linear range that SetSoundVolume
                        // clamps to.
                        systemOptionSettings.AudioMixer.SetVolume(AudioMixerExtension.BGM_MasterVolume,1);
                        systemOptionSettings.AudioMixer.SetVolume(AudioMixerExtension.SE_MasterVolume,1);
                        systemOptionSettings.AudioMixer.SetVolume(AudioMixerExtension.Voice_MasterVolume,1);
                        break;
                    default:
                        Debug.LogWarning($"not found content.ItemType:{itemType}");
                        break;
                }
            }
        }

        public void SetLoading(bool loading)
        {
            this.loading = loading;
        }
        public bool IsLoading() {
            return loading;
        }

        /// <summary>
        /// Sets the text locale first and waits for the localization initialization so the new
        /// locale's tables are ready, then tells the voice settings which voice locale code was
        /// chosen. Afterwards the live text locale equals SelectedLocale, so IsTextLanguageDirty
        /// returns false.
        /// </summary>
        public async UniTask ChangeLocale()
        {
            LocalizationSettings.SelectedLocale = SelectedLocale;
            await LocalizationSettings.InitializationOperation.Task;
            await voiceLocalizeSettings.OptionSettingChanged(voiceLocalizeSettings.VoiceLocales[VoiceLanguageDataListIndex].LocaleCode);
        }

        public void Save()
        {
            saveLoadEventSetter.Save(false);
        }

        private void SetDifficultyDataListIndex(float axisX)
        {
            // Steps one place and clamps without wrapping; for example, Hard (index 2) with a
            // positive axis gives Clamp(3, 0, 2) = 2 and stays Hard.
            var increase = axisX > 0 ? 1 : -1;
            var maxIndex = DifficultyDataList.Count - 1;
            var clamp   = Mathf.Clamp(DifficultyDataListIndex + increase, 0, maxIndex);
            SetDifficultyData(clamp);
        }

        /// <summary>
        /// Updates the index and writes the difficulty to the settings immediately, unlike the
        /// language indices.
        /// </summary>
        private void SetDifficultyData(int index)
        {
            DifficultyDataListIndex = index;
            systemOptionSettings.SetDifficulty(DifficultyDataList[index]);
        }
        
        private void SetSoundVolume(SettingOptionItemContent content,float axisX)
        {
            // Steps in linear volume rather than decibels: the current dB value is read from the
            // mixer, converted to linear, moved by 0.01, clamped to 0..1 and written back. For
            // example, 0.995 plus 0.01 clamps to 1.
            var increase            = axisX > 0 ? 0.01f : -0.01f;

            var parameterName = content.SoundVolumeParameterName;
            var volume        = Mathf.Clamp01(SoundUtility.DecibelToVolume(GetSoundVolume(content.SoundVolumeParameterName)) + increase);
            systemOptionSettings.AudioMixer.SetVolume(parameterName, volume);
        }

        /// <summary>
        /// Only moves the index, clamped to the list bounds; the locale itself changes in
        /// ChangeLocale.
        /// </summary>
        private void SetTextLanguageDataListIndex(float axisX)
        {
            var increase = axisX > 0 ? 1 : -1;
            var maxIndex = TextLanguageOptionButtonsDataList.Count - 1;
            var clamp   = Mathf.Clamp(TextLanguageDataListIndex + increase, 0, maxIndex);

            TextLanguageDataListIndex = clamp;
        }
        
        /// <summary>
        /// Same stepping as text language; the voice locale is applied in ChangeLocale.
        /// </summary>
        private void SetVoiceLanguageDataListIndex(float axisX)
        {
            var increase = axisX > 0 ? 1 : -1;
            var maxIndex = VoiceLanguageOptionButtonsDataList.Count - 1;
            var clamp   = Mathf.Clamp(VoiceLanguageDataListIndex + increase, 0, maxIndex);

            VoiceLanguageDataListIndex = clamp;
        }
        
        /// <summary>
        /// Finds the pending resolution's position in the manager's list, steps it with clamping,
        /// and stores the neighbouring resolution in the pending state only.
        /// </summary>
        private void SetResolutionDataListIndex(float axisX)
        {
            var increase = axisX > 0 ? 1 : -1;
            var maxIndex = displaySettingManager.Resolutions.Count - 1;

            var index = displaySettingManager.GetResolutionIndex(DisplaySetting.resolution);
            
            index = Mathf.Clamp(index + increase,0,maxIndex);
            DisplaySetting.resolution = displaySettingManager.Resolutions[index];
        }

        private int FindSelectedTextLanguageDataIndex()
        {
            // Copies to a List to use FindIndex, which returns -1 when no entry's Locale equals
            // the selected locale.
            return TextLanguageOptionButtonsDataList.ToList().FindIndex(data => data.Locale == LocalizationSettings.SelectedLocale);
        }

        private int FindSelectedVoiceLanguageDataIndex()
        {
            var list = VoiceLanguageOptionButtonsDataList;
            for (var i = 0; i < list.Count; i++)
            {
                if (list[i].LocaleCode == voiceLocalizeSettings.CurrentLocaleCode)
                    return i;
            }

            // Falls back to the first voice locale when none matches the current code.
            return 0;
        }

        /// <summary>
        /// The list order fixes the indices used by the menu and by RestoreDefault, where 1 means
        /// Normal.
        /// </summary>
        private static readonly List<DifficultyType> DifficultyData = new List<DifficultyType>()
        {
            DifficultyType.Easy,
            DifficultyType.Normal,
            DifficultyType.Hard
        };
    }
}
