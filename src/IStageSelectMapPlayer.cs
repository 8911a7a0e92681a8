/*
 * Read side of a player on the stage select map: index, input and action map switcher, transform
 * and radius, plus leader and purchase flags.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{

    public interface IStageSelectMapPlayer
    {
        int Index { get; }
        PlayerInput PlayerInput { get; }
        InputActionMapSwitcher InputActionMapSwitcher { get; }
        Transform Transform { get; }
        float Radius { get; }
        bool IsLeader { get; }
        bool CanPurchase { get; }
    }

}
