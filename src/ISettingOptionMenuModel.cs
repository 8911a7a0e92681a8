/*
 * Read side of the settings menu: current indices into the difficulty, text language and voice
 * language lists, the lists themselves, volume lookup by parameter name, dirty checks for language
 * and display changes, and a loading flag.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;


namespace Gardador.SBW
{

    public interface ISettingOptionMenuModel
    {
        int DifficultyDataListIndex { get; }
        int TextLanguageDataListIndex { get; }
        int VoiceLanguageDataListIndex { get; }

        IOptionModel OptionModel { get; }
        ISettingOptionItemContentBuilder ContentBuilder { get; }
        IReadOnlyList<LanguageOptionButtonData> TextLanguageOptionButtonsDataList { get; }
        IReadOnlyList<VoiceLocale> VoiceLanguageOptionButtonsDataList { get; }
        IReadOnlyList<DifficultyType> DifficultyDataList { get; }
        IYesNoDialogUIKeyData YesNoDialogUIKeyData { get; }
        /// <summary>
        /// Returned by ref, so a caller can assign through it and change the model's stored value
        /// directly.
        /// </summary>
        ref DisplaySettingState DisplaySetting { get; }
        float GetSoundVolume(string parameterName);
        Dictionary<string, object> GetDialogLocalVariablesDictionary();
        bool IsTextLanguageDirty();
        bool IsVoiceLanguageDirty();
        bool IsDisplayDirty();
        bool IsLoading();
    }

}
