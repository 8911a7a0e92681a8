/*
 * Service that sets one damage trigger group to the configured enabled state for the node's span
 * and, when the node ends, to the opposite state.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyDamageTriggerGroupEnableNode")]
    public class EnemyDamageTriggerGroupEnableNode : Service
    {
        [SerializeField]
        private FlexibleBool damageEnable;

        [SerializeField]
        private EnemyDamageTriggerGroup group;

        [Inject]
        private IEnemyDamageTriggerGroupController damageTriggerGroupEnabler;

        protected override void OnStart()
        {
            damageTriggerGroupEnabler.SetEnableTrigger(group, damageEnable.value);
        }

        protected override void OnEnd()
        {
            // The end state is the negation of damageEnable as read now, not a saved earlier
            // state: true at start gives false at end.
            damageTriggerGroupEnabler.SetEnableTrigger(group, !damageEnable.value);
        }
    }
}
