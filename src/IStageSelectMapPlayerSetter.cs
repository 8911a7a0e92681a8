/*
 * Write side of a stage select map player: input, position, rotation, kinematic state, and showing
 * with optional effects or hiding.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{

    public interface IStageSelectMapPlayerSetter : IStageSelectMapPlayer
    {
        void SetInput(PlayerInput input);
        void SetPosition(Vector3 position);
        void SetRotation(Quaternion rotation);
        void SetKinematic(bool isKinematic);
        void Show(bool isPlayEffects = false);
        void Hide();
    }

}
