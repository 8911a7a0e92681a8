/*
 * Ties a set of switches to a set of targets. Each OnPressed recomputes whether all switches are
 * on, and targets run ExecuteSwitchAction only when that result changes. Bind must run after the
 * switches and targets are set, and calling it again replaces the earlier subscriptions.
 */
using UniRx;
using UnityEngine;
using TNRD;
using System.Linq;
using System;

namespace Gardador.SBW
{
    [Serializable]
    public class SwitchGimmickBinding : IDisposable
    {
        [SerializeField]
        private SwitchGimmickBase[] switches;
        [SerializeField]
        private SerializableInterface<ISwitchGimmickTarget>[] targets;
        readonly CompositeDisposable disposables = new();
        readonly ReactiveProperty<bool> isAllSwitchOn = new(false);
        public IReadOnlyReactiveProperty<bool> IsAllSwitchOn => isAllSwitchOn;

        public void SetBindSwitches(SwitchGimmickBase[] switches)
        {
            this.switches = switches;
        }

        public void SetBindTargetGimmicks(ISwitchGimmickTarget[] targets)
        {
            var serializedTargets = new SerializableInterface<ISwitchGimmickTarget>[targets.Length];
            for (var i = 0; i < targets.Length; ++i)
            {
                serializedTargets[i] = new();
                serializedTargets[i].Value = targets[i];
            }

            SetBindTargetGimmicks(serializedTargets);
        }

        public void SetBindTargetGimmicks(SerializableInterface<ISwitchGimmickTarget>[] targets)
        {
            this.targets = targets;
        }

        public void Bind()
        {
            disposables.Clear();

            // Seeding the current result lets the Skip(1) below drop it, so binding never fires
            // the targets by itself. With an empty switches array the result is true and no press
            // ever arrives.
            isAllSwitchOn.Value = GetIsAllSwitchOn();

            switches
                .Select(x => x.OnPressed)
                .Merge()
                .Select(_ => GetIsAllSwitchOn())
                .Subscribe(value => isAllSwitchOn.SetValueAndForceNotify(value))
                .AddTo(disposables);

            // Forced notifications are filtered back to real changes here. Example: two switches
            // are off; turning A on gives false again and is dropped; turning B on gives true, and
            // each target runs ExecuteSwitchAction(true).
            isAllSwitchOn
                .DistinctUntilChanged()
                .Skip(1)
                .Subscribe(value =>
                {
                    foreach (var target in targets)
                    {
                        target.Value.ExecuteSwitchAction(value);
                    }
                })
                .AddTo(disposables);
        }

        public void Dispose()
        {
            disposables.Dispose();
        }

        private bool GetIsAllSwitchOn()
        {
            foreach (var swtch in switches)
            {
                if (!swtch.IsSwitchOn)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
