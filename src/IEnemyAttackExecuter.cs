/*
 * Extends the attack state with starting, finalizing and executing attacks; ExecuteAttack runs an
 * attack chosen by EnemyAttackId and returns an Arbor behaviour tree.
 */
using Arbor.BehaviourTree;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    public interface IEnemyAttackExecuter : IEnemyAttackState
    {
        /// <summary>
        /// 攻撃を開始する
        /// </summary>
        /// <returns>true:攻撃開始,false:攻撃を開始しない（何らかの理由で攻撃のキャンセルを試みた）</returns>
        bool TryStartAttack();

        /// <summary>
        /// 攻撃を終了する
        /// </summary>
        void FinalizeAttack();

        /// <summary>
        /// 攻撃コマンドを実行する
        /// </summary>
        BehaviourTree ExecuteAttack(EnemyAttackId AttackId);

        int GetCurrentAttackAnimationNo();
    }
}
