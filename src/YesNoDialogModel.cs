/*
 * Holds the settings and callbacks for a yes/no dialog. These cover the message key, the button
 * label keys with their defaults, localization variables, an optional timer, the default
 * selection, an auto-pop flag and an OK-only mode. Yes, No and CloseComplete invoke the matching
 * callbacks, and a null callback does nothing. UIActions needs SetInputActionMapSwitcher to have
 * been called first.
 */
#nullable enable
using System;
using System.Collections.Generic;
using Gardador.SBW.InputImposter;
using UnityEngine.InputSystem.UI;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
    public class YesNoDialogModel : IYesNoDialogModelSetter, IYesNoDialogModel
    {
        /// <summary>
        /// Fallback label keys, used whenever no label key has been set.
        /// </summary>
        private static readonly string DefaultYesMessageEntryKey = "Common_Dialogue_YesMessage";
        private static readonly string DefaultNoMessageEntryKey = "Common_Dialogue_NoMessage";
        private static readonly string DefaultOkMessageEntryKey = "Common_Dialogue_OkMessage";

        private string? yesMessageEntryKey;
        private string? noMessageEntryKey;
        private string? okMessageEntryKey;
        private Dictionary<string, object>? localVariablesDictionary;
        private InputActionMapSwitcher? inputActionMapSwitcher;

        public Action? OnYes { get; set; }

        public Action? OnNo { get; set; }

        public Action? OnCloseComplete { get; set; }

        public MultiplayerEventSystem? MultiplayerEventSystem { get; set; }

        public string? PageContainerKey { get; set; }

        public string? ModalContainerKey { get; set; }

        public string MessageEntryKey { get; set; } = default!;

        public string YesMessageEntryKey
        {
            // A null or unset value falls back to the default key; an empty string does not.
            get => yesMessageEntryKey ?? DefaultYesMessageEntryKey;
            set => yesMessageEntryKey = value;
        }

        public string NoMessageEntryKey
        {
            get => noMessageEntryKey ?? DefaultNoMessageEntryKey;
            set => noMessageEntryKey = value;
        }

        public Dictionary<string, object>? LocalVariablesDictionary => localVariablesDictionary;

        /// <summary>
        /// Throws if SetInputActionMapSwitcher has not been called.
        /// </summary>
        public InputActions.UIActions UIActions => inputActionMapSwitcher!.InputActions.UI;

        public string OkMessageEntryKey
        {
            get => okMessageEntryKey ?? DefaultOkMessageEntryKey;
            set => okMessageEntryKey = value;
        }

        public bool DisplayOkOnly { get; set; }

        public int DefaultSelectIndex { get; set; } = 1;

        /// <summary>
        /// Starts as true unless a caller changes it.
        /// </summary>
        public bool IsAutoPop { get; set; } = true;

        public float? DisplayTimer { get; set; }

        public void SetInputActionMapSwitcher(InputActionMapSwitcher inputActionMapSwitcher)
        {
            this.inputActionMapSwitcher = inputActionMapSwitcher;
        }

        public void SetLocalVariablesDictionary(Dictionary<string, object> dictionary)
        {
            localVariablesDictionary = dictionary;
        }

        /// <summary>
        /// Does nothing when OnYes is null; the same applies to No and CloseComplete.
        /// </summary>
        public void Yes() => OnYes?.Invoke();

        public void No() => OnNo?.Invoke();

        public void CloseComplete() => OnCloseComplete?.Invoke();
    }
}
