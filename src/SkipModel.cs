/*
 * Holds the PlayerInput passed in through the setter interface and exposes it read-only to readers
 * of the model.
 */
using Zenject;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public class SkipModel : ISkipModelSetter, ISkipModel
    {
        private PlayerInput playerInput;
        public PlayerInput PlayerInput => playerInput;

        public void SetPlayerInput(PlayerInput playerInput)
        {
            this.playerInput = playerInput;
        }
    }
}
