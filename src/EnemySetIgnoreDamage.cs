/*
 * Behaviour tree service that sets the enemy damage applier's ignore-damage flag when started;
 * nothing restores it when the node ends, so the value persists.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemySetIgnoreDamage")]
    public class EnemySetIgnoreDamage : Service
    {
        [SerializeField] private FlexibleBool ignoreDamage;
        
        [Inject] IEnemyDamageApplier damageApplier;

        protected override void OnStart()
        {
            damageApplier.IgnoreDamage = ignoreDamage.value;
        }
    }
}
