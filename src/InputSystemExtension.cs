/*
 * Exposes an InputAction's performed and canceled events as UniRx observables, so input can be
 * subscribed to and disposed like any other stream.
 */
using UnityEngine.InputSystem;
using UniRx;

namespace Gardador.SBW
{
    public static class InputSystemExtension
    {
        public static System.IObservable<InputAction.CallbackContext> PerformedAsObservable(this InputAction inputAction)
        {
            // The handler is attached on each Subscribe and detached when that subscription is
            // disposed.
            return Observable.FromEvent<InputAction.CallbackContext>(h => inputAction.performed += h, h => inputAction.performed -= h);
        }

        public static System.IObservable<InputAction.CallbackContext> CanceledAsObservable(this InputAction inputAction)
        {
            return Observable.FromEvent<InputAction.CallbackContext>(h => inputAction.canceled += h, h => inputAction.canceled -= h);
        }
    }
}
