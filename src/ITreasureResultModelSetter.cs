/*
 * Writes for the treasure result model. The switcher can be set directly or from a PlayerInput,
 * and Exit sits beside the inherited OnExit stream.
 */
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public interface ITreasureResultModelSetter : ITreasureResultModel
    {
        void Exit();
        void SetInputActionMapSwitcher(PlayerInput playerInput);
        void SetInputActionMapSwitcher(InputActionMapSwitcher inputActionMapSwitcher);
        void SetShowResultTreasureData(IResultTreasureData resultTreasureData);
    }
}
