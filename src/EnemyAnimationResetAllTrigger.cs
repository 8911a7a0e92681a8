/*
 * Service that calls ResetAllTrigger on the injected enemy animator each time its node starts;
 * nothing is undone when the node ends.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAnimationResetAllTrigger")]
    public class EnemyAnimationResetAllTrigger : Service
    {
        [Inject] IEnemyAnimator animator;

        protected override void OnStart()
        {
            animator.ResetAllTrigger();
        }
    }
}
