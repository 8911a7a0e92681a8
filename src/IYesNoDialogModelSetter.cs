/*
 * Sets the input switcher and local variables, and exposes Yes, No and CloseComplete beside the
 * inherited OnYes, OnNo and OnCloseComplete actions.
 */
using Arbor;
using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public interface IYesNoDialogModelSetter : IYesNoDialogModel
    {
        void SetInputActionMapSwitcher(InputActionMapSwitcher inputActionMapSwitcher);
        void SetLocalVariablesDictionary(Dictionary<string, object> dictionary);
        void Yes();
        void No();
        void CloseComplete();
    }
}
