/*
 * Service that keeps one serialized attack trigger group enabled only for the span of its node.
 * OnStart enables it through the injected controller, and OnEnd disables it whatever its state was
 * before.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAttackTriggerEnableNode")]
    public class EnemyAttackTriggerEnableNode : Service
    {
        [Inject] private IEnemyAttackTriggerGroupController trigger;

        [SerializeField] private EnemyAttackTriggerGroup attackTriggerGroup;

        protected override void OnStart()
        {
            trigger.SetEnableAttackTrigger(attackTriggerGroup, true);
        }

        protected override void OnEnd()
        {
            trigger.SetEnableAttackTrigger(attackTriggerGroup, false);
        }
    }
}
