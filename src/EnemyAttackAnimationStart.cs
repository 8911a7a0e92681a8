/*
 * Starts the attack animation whose number the attack executer gives for its current attack. It
 * succeeds in the same execution without waiting for the animation.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAttackAnimationStart")]
    public class EnemyAttackAnimationStart : ActionBehaviour
    {
        [Inject] IEnemyAttackAnimation enemyAttackAnimation;
        [Inject] IEnemyAttackExecuter attackExecuter;

        protected override void OnExecute()
        {
            enemyAttackAnimation.StartAttackAnimation(attackExecuter.GetCurrentAttackAnimationNo());
            FinishExecute(true);
        }

    }
}
