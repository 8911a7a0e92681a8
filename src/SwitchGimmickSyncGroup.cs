/*
 * Keeps a group of switches in step. A press on any member sets every member to that value, and
 * the group then emits the value itself, so a binding can treat the group as one switch.
 */
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    public class SwitchGimmickSyncGroup : SwitchGimmickBase
    {
        [SerializeField]
        private SwitchGimmickBase[] switches;
        bool isOnSync = false;

        private void Start()
        {
            foreach (var swtch in switches)
            {
                swtch.OnPressed
                    .TakeUntilDestroy(this)
                    .Where(_ => !isOnSync)
                    .Subscribe(value =>
                    {
                        // SetIsSwitchOn emits synchronously back into these handlers, and the flag
                        // stops that from recursing.
                        isOnSync = true;
                        SyncSwitch(value);
                        isOnSync = false;
                    });
            }
        }

        private void SyncSwitch(bool value)
        {
            foreach (var switchGimmick in switches)
            {
                switchGimmick.SetIsSwitchOn(value);
            }
            SetIsSwitchOn(value);
        }
    }
}
