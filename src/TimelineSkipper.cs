/*
 * On Awake, gives the skip model the first assigned player input when it has none yet. The ?.
 * operator passes null through when no input is assigned.
 */
using UnityEngine;
using Zenject;
using UnityEngine.InputSystem;
using TMPro;

namespace Gardador.SBW
{
    public class TimelineSkipper : MonoBehaviour
    {
        [Inject]
        ISkipModelSetter skipModel;

        [Inject]
        IPlayerInputAssigner inputAssigner;
        
        void Awake()
        {
            if(skipModel.PlayerInput == null){
                var input = inputAssigner.GetFirstAssignedInput()?.Input;
                skipModel.SetPlayerInput(input);
            }
        }
    }
}
