/*
 * Service that sets one damage trigger group's enabled state to the configured value when its node
 * starts, and leaves it that way afterwards.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyDamageTriggerGroupEnable")]
    public class EnemyDamageTriggerGroupEnable : Service
    {
        [SerializeField]
        private FlexibleBool damageEnable;

        [SerializeField]
        private EnemyDamageTriggerGroup group;

        [Inject]
        private IEnemyDamageTriggerGroupController damageTriggerGroupEnabler;

        protected override void OnStart()
        {
            // damageEnable is read again at each start, so a bound value can differ between runs.
            damageTriggerGroupEnabler.SetEnableTrigger(group, damageEnable.value);
        }

        //Node完了後は有効に戻したくないので OnEnd では実行しない
    }
}
