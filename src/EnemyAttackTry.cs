/*
 * Asks the attack executer to try starting an attack when the node starts. The node succeeds once
 * no attack is running, and the attack is finalized when the node ends.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyAttackTry : ActionBehaviour
    {
        [Inject] IEnemyAttackExecuter attackExecuter;

        /// <summary>開始時</summary>
        protected override void OnStart()
        {
            // The bool result of the try is not checked here.
            attackExecuter.TryStartAttack();
        }

        /// <summary>実行</summary>
        protected override void OnExecute()
        {
            if (!attackExecuter.IsAttacking())
            {
                FinishExecute(true);
            }
        }

        protected override void OnEnd()
        {
            //攻撃の中断や中止などを行う場合にはここでキャンセル通知を実行
            attackExecuter.FinalizeAttack();
        }
    }
}
