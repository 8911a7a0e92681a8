/*
 * Behaviour-tree action that sets every hologram of a HologramsBinder to the configured active
 * state and then succeeds.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/HologramsBinderReset")]
    public class HologramsBinderReset : ActionBehaviour
    {
        [SerializeField] FlexibleField<HologramsBinder> hologramsBinder;
        [SerializeField] FlexibleBool activeHologram;
        protected override void OnExecute()
        {
            var binder = hologramsBinder.value;
            if (binder == null)
            {
                return;
            }
            binder.ResetHolograms(activeHologram.value);

            FinishExecute(true);
        }
    }
}
