/*
 * Adds OpenMenu, OnNextDipPopExit, OnWillPushEnterOptionMenu, and setting the PlayerInput.
 */
using UniRx;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public interface IStageSelectMapOptionModelSetter : IStageSelectMapOptionModel
    {
        void OpenMenu();
        void OnNextDipPopExit();
        void OnWillPushEnterOptionMenu();
        void SetPlayerInput(PlayerInput playerInput);
    }

}
