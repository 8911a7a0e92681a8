/*
 * Starts the attack named by Id when the node starts and succeeds once the executer stops
 * reporting an attack. OnEnd finalizes the attack whether it finished or was interrupted.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAttackExecute")]
    public class EnemyAttackExecute : ActionBehaviour
    {
        [SerializeField] FlexibleField<EnemyAttackId> Id;

        [Inject] IEnemyAttackExecuter attackExecuter;
        protected override void OnStart()
        {
            EnemyAttackId enemyAttack = Id.value;

            // A null Id only logs an error. The node still runs, and OnEnd still calls
            // FinalizeAttack.
            if (enemyAttack != null)
            {
                attackExecuter.ExecuteAttack(enemyAttack);
            }
            else
            {
                Debug.LogError("EnemyAttack attackId is Null");
            }
        }
        protected override void OnExecute()
        {
            if (!attackExecuter.IsAttacking())
            {
                FinishExecute(true);
            }
        }
        protected override void OnEnd()
        {
            //　攻撃の中断や中止などを行う場合にはここでキャンセル通知を実行
            attackExecuter.FinalizeAttack();
        }
    }
}
