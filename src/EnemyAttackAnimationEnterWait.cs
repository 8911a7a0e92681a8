/*
 * Waits until the injected attack animation reports that an attack animation is playing, then
 * succeeds. It has no failure path, so it keeps running until that happens or the node is ended.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAttackAnimationEnterWait")]
    public class EnemyAttackAnimationEnterWait : ActionBehaviour
    {

        [Inject] IEnemyAttackAnimation enemyAttackAnimation;

        protected override void OnStart()
        {
        }
        protected override void OnExecute()
        {
            if (enemyAttackAnimation.IsAttackAnimationPlaying())
            {
                FinishExecute(true);
            }
        }

    }
}
