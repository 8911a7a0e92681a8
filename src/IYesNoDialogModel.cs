/*
 * Yes/no dialog settings: container keys, yes, no and close-complete callbacks, the event system,
 * entry keys for the message and button labels, the default selection, an auto-pop flag, a local
 * variables dictionary, UI actions, and an OK-only mode with its own label.
 */
using static Gardador.SBW.InputImposter.InputActions;
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.UI;

namespace Gardador.SBW
{
    public interface IYesNoDialogModel
    {
        string PageContainerKey { get; }
        string ModalContainerKey { get; }
        Action OnYes { get; }
        Action OnNo { get; }
        Action OnCloseComplete { get; }
        MultiplayerEventSystem MultiplayerEventSystem { get; }
        string MessageEntryKey { get; }
        string YesMessageEntryKey { get; }
        string NoMessageEntryKey { get; }
        int DefaultSelectIndex { get; }
        bool IsAutoPop { get; }
        Dictionary<string, object> LocalVariablesDictionary { get; }
        UIActions UIActions { get; }
        string OkMessageEntryKey { get; }
        bool DisplayOkOnly { get; }
        /// <summary>
        /// Nullable, so readers must handle the case where no timer value is given.
        /// </summary>
        float? DisplayTimer { get; }
    }
}
