/*
 * Copies the injected knockback state's wait duration and force to two output slots, so both come
 * from the same state on each calculation.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetKnockbackParameter")]
    public class EnemyGetKnockbackParameter : Calculator
    {
        [SerializeField]
        private OutputSlotFloat duration;
        [SerializeField]
        private OutputSlotVector3 force;

        [Inject]
        private IEnemyStateKnockback state;

        public override void OnCalculate()
        {
            duration.SetValue(state.KnockbackWaitDuration);
            force.SetValue(state.KnockbackForce);
        }
    }
}
