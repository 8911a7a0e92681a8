/*
 * Voice language button data, the name of their localization table, and a lookup from a locale to
 * its label entry.
 */
using System.Collections.Generic;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    public interface IVoiceLanguageOptionButtonsData
    {
        IReadOnlyList<LanguageOptionButtonData> VoiceLanguageDataList { get; }
        string VoiceLanguageTableReferenceName { get; }

        string FindVoiceLanguageLabelEntryName(Locale locale);
    }
}
