/*
 * Passes each ExecuteSwitchAction value straight to OnTriggered subscribers, turning a binding's
 * result into an observable stream.
 */
using System;
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    public class SwitchGimmickTarget : MonoBehaviour, ISwitchGimmickTarget
    {
        public IObservable<bool> OnTriggered => onTriggered;

        public void ExecuteSwitchAction(bool isSwitchOn)
        {
            onTriggered.OnNext(isSwitchOn);
        }

        readonly Subject<bool> onTriggered = new();
    }
}
