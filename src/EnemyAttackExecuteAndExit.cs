/*
 * Starts the attack named by Id and hands the enemy over to the behaviour tree that the executer
 * returns for it. It then stops the current tree.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAttackExecuteAndExit")]
    public class EnemyAttackExecuteAndExit : ActionBehaviour
    {
        [SerializeField] FlexibleField<EnemyAttackId> Id;

        [Inject] IEnemyAttackExecuter attackExecuter;
        [Inject] IEnemyBehaviour enemyBehaviour;
        protected override void OnExecute()
        {
            if (Id.value != null)
            {
                var enemyAttack = attackExecuter.ExecuteAttack(Id.value);
                // The attack is not finalized here. FinalizeAttack is only passed as the second
                // callback, and the first callback is empty.
                enemyBehaviour.SwitchBehaviourTree(enemyAttack, () => { }, () => { attackExecuter.FinalizeAttack(); });
                //exit attack tree
                behaviourTree.Stop();
            }
            else
            {
                Debug.LogError("EnemyAttack attackId is Null");
            }
        }
    }
}
