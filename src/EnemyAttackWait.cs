/*
 * Waits for the attack executer to stop reporting an attack, then succeeds. OnEnd finalizes the
 * attack, including when the node is ended early.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyAttackWait : ActionBehaviour
    {
        [Inject] IEnemyAttackExecuter attackExecuter;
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
