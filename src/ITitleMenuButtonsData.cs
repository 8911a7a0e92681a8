/*
 * Lists the title menu button types to show and looks up each type's label entry key and
 * description text.
 */
using Arbor;
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface ITitleMenuButtonsData
    {
        IReadOnlyList<TitleMenuButtonType> ShowTitleMenuButtonTypeList { get; }
        string FindLabelEntryKey(TitleMenuButtonType type);
        string FindDescriptionText(TitleMenuButtonType type);
    }
}
