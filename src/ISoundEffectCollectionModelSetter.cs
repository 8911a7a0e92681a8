/*
 * Adds setting the PlayerInput and playing a sound effect group by its name.
 */
using UnityEngine.InputSystem;

namespace Gardador.SBW
{

    public interface ISoundEffectCollectionModelSetter : ISoundEffectCollectionModel
    {
        void SetPlayerInput(PlayerInput playerInput);
        void Play(string groupName);
    }

}
