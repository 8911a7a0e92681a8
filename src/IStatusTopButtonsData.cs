/*
 * Lists which status top buttons to show and maps each type to its label key.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface IStatusTopButtonsData
    {
        IReadOnlyList<StatusTopButtonType> ShowStatusTopButtonTypeList { get; }
        string FindLabelTextKey(StatusTopButtonType type);
    }
}
