/*
 * On leaving its Animator state, switches the serialized attack trigger group off through the
 * controller given to SetTrigger. Until SetTrigger receives a controller, state exits do nothing.
 */
using UnityEngine;

namespace Gardador.SBW {

    /// <summary>
    /// 攻撃トリガーの有効化を解除する
    /// </summary>
    public class SMBEnemyAttackTriggerDisable : StateMachineBehaviour
    {
        [SerializeField]
        private EnemyAttackTriggerGroup attackTriggerGroup;

        private IEnemyAttackTriggerGroupController trigger;

        public void SetTrigger(IEnemyAttackTriggerGroupController trigger)
        {
            this.trigger = trigger;
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (trigger == null)
            {
                return;
            }

            trigger.SetEnableAttackTrigger(attackTriggerGroup, false);
        }
    }
}
