/*
 * Holds a switch's on state and emits every SetIsSwitchOn value on OnPressed, repeats included;
 * the protected setter changes the state silently.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class SwitchGimmickBase : MonoBehaviour
    {
        public bool IsSwitchOn { get; protected set; }
        public IObservable<bool> OnPressed => onPressed;

        public void SetIsSwitchOn(bool value)
        {
            IsSwitchOn = value;
            onPressed.OnNext(value);
        }

        readonly Subject<bool> onPressed = new();
    }
}
