/*
 * Text language button data, the localization table that holds their labels, and a lookup from a
 * locale to its label entry.
 */
using System.Collections.Generic;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    public interface ITextLanguageOptionButtonsData
    {
        IReadOnlyList<LanguageOptionButtonData> TextLanguageDataList { get; }
        string TextLanguageTableReferenceName { get; }
        string FindTextLanguageLabelEntryName(Locale locale);
    }
}
