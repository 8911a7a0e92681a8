/*
 * Service that sets the damage applier's IgnoreDamage flag for the span of its node, defaulting to
 * true.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyIgnoreDamageNode")]
    public class EnemyIgnoreDamageNode : Service
    {
        [SerializeField] FlexibleBool ignoreDamage = new FlexibleBool(true);

        private bool prev;

        [Inject] IEnemyDamageApplier damageApplier;

        protected override void OnStart()
        {
            base.OnStart();

            // The flag is saved on each start, so OnEnd writes back the value it had at the start
            // of this run.
            prev = damageApplier.IgnoreDamage;
            damageApplier.IgnoreDamage = ignoreDamage.value;
        }

        protected override void OnEnd()
        {
            damageApplier.IgnoreDamage = prev;
            base.OnEnd();
        }
    }
}
