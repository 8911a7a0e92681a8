/*
 * Inspector asset for the language option pages. It keeps two separate lists of button entries,
 * one for text languages and one for voice languages, each entry pairing a Locale with the
 * string-table entry name used as its label, plus the name of the table those labels come from.
 * Lookups by locale return the label entry name for the matching button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    /// <summary>
    /// One language button: the Locale it selects and the string-table key used for its label.
    /// </summary>
    [Serializable]
    public class LanguageOptionButtonData
    {
        [SerializeField]
        private string labelTextEntryName;
        [SerializeField]
        private Locale locale;

        public string LabelTextEntryName => labelTextEntryName;
        public Locale Locale => locale;
    }

    [CreateAssetMenu(fileName = "LanguageOptionButtonsData", menuName = "Gardador/SBW/LanguageOptionButtonsData")]
    public class LanguageOptionButtonsData : ScriptableObject, ITextLanguageOptionButtonsData, IVoiceLanguageOptionButtonsData
    {
        [SerializeField]
        private string textLanguageTableReferenceName;
        [SerializeField]
        private List<LanguageOptionButtonData> textLanguageDataList = new();

        [SerializeField]
        private string voiceLanguageTableReferenceName;
        [SerializeField]
        private List<LanguageOptionButtonData> voiceLanguageDataList = new();

        public string TextLanguageTableReferenceName => textLanguageTableReferenceName;
        public IReadOnlyList<LanguageOptionButtonData> TextLanguageDataList => textLanguageDataList;

        public string VoiceLanguageTableReferenceName => voiceLanguageTableReferenceName;
        public IReadOnlyList<LanguageOptionButtonData> VoiceLanguageDataList => voiceLanguageDataList;

        /// <summary>
        /// Find returns the first entry with the matching locale. The locale must be in the list,
        /// because a missing one gives null and reading its label then throws.
        /// </summary>
        public string FindTextLanguageLabelEntryName(Locale locale)
        {
            return textLanguageDataList.Find(x => x.Locale == locale).LabelTextEntryName;
        }
        public string FindVoiceLanguageLabelEntryName(Locale locale)
        {
            return voiceLanguageDataList.Find(x => x.Locale == locale).LabelTextEntryName;
        }
    }
}
