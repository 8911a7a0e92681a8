/*
 * Waits until no attack animation is playing, then succeeds. If none is playing on the first
 * execution, it finishes at once.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAttackAnimationExitWait")]
    public class EnemyAttackAnimationExitWait : ActionBehaviour
    {
        [Inject] IEnemyAttackAnimation enemyAttackAnimation;

        protected override void OnStart()
        {
        }
        protected override void OnExecute()
        {
            if (!enemyAttackAnimation.IsAttackAnimationPlaying())
            {
                FinishExecute(true);
            }
        }

    }
}
