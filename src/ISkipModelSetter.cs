/*
 * Adds the setter for the PlayerInput that ISkipModel exposes.
 */
using UnityEngine.InputSystem;

namespace Gardador.SBW
{

    public interface ISkipModelSetter : ISkipModel
    {
        void SetPlayerInput(PlayerInput playerInput);
    }

}
