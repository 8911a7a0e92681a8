/*
 * Singleton holding the PlayerInput that key-guide lookups read; Start seeds it with player index
 * 0, and SetPlayerInput can replace it later.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization.PropertyVariants.TrackedProperties;

namespace Gardador.SBW
{
    public class PlayerInputHolder : SingletonMonoBehaviour<PlayerInputHolder>
    {
        public PlayerInput Current { get; private set; }

        public void SetPlayerInput(PlayerInput playerInput)
        {
            Current = playerInput;
        }

        void Start()
        {
            // GetPlayerByIndex returns null when no player exists yet, which the formatter treats
            // as "no guide".
            Current = PlayerInput.GetPlayerByIndex(0);
        }
    }
}
