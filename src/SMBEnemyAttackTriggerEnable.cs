/*
 * On entering its Animator state, switches the serialized attack trigger group on through the
 * controller given to SetTrigger. Without a controller nothing happens. A missing group is logged
 * with this behaviour's name and the animator's object name, then skipped.
 */
using UnityEngine;

namespace Gardador.SBW {
    /// <summary>
    /// 攻撃トリガーを有効化する
    /// </summary>
    public class SMBEnemyAttackTriggerEnable : StateMachineBehaviour
    {
        [SerializeField]
        private EnemyAttackTriggerGroup attackTriggerGroup;

        private IEnemyAttackTriggerGroupController trigger;

        public void SetTrigger(IEnemyAttackTriggerGroupController trigger)
        {
            this.trigger = trigger;
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (trigger == null)
            {
                return;
            }

            if (attackTriggerGroup == null)
            {
                Debug.LogError("attackTriggerGroupの指定がnull " + name + " " + animator.gameObject.name);
                return;
            }

            trigger.SetEnableAttackTrigger(attackTriggerGroup, true);
        }

    }
}
