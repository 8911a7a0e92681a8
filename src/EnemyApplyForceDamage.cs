/*
 * Applies one force-carrying damage hit to this enemy and succeeds in the same execution. A single
 * damage message object is kept and refilled on each run instead of being created anew.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyApplyForceDamage")]
    public class EnemyApplyForceDamage : ActionBehaviour
    {
        [SerializeField] FlexibleFloat damageAmount = new FlexibleFloat(0f);

        [SerializeField] FlexibleVector3 force;
        [SerializeField] FlexibleVector3 hitPosition;

        EnemyDamageMassage damageMassage = new EnemyDamageMassage();
        [Inject] IEnemyDamageApplier damageApplier;
        protected override void OnExecute()
        {
            // The same damageAmount value goes into both the force damage and the message.
            AddForceDamage addForceDamage = new AddForceDamage(damageAmount.value, force.value, DamageLayer.Enemy);
            damageMassage.Refresh(addForceDamage, hitPosition.value, damageAmount.value);
            damageApplier.ApplyDamage(damageMassage, out bool nullDamage);

            FinishExecute(true);
        }
    }
}
