/*
 * Exposes whether an enemy is attacking and the id of its attack.
 */
using Arbor.BehaviourTree;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    public interface IEnemyAttackState
    {
        bool IsAttacking();

        EnemyAttackId Id { get; }
    }
}
