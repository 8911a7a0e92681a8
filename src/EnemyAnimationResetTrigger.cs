/*
 * Service that resets one named animator trigger each time its node starts, and does nothing when
 * the node ends.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAnimationResetTrigger")]
    public class EnemyAnimationResetTrigger : Service
    {
        [SerializeField] string triggerName;

        [Inject] IEnemyAnimator animator;

        int triggerId;

        protected override void OnAwake()
        {
            // The name is hashed once at awake, so OnStart passes an int id, and later edits to
            // triggerName have no effect.
            triggerId = Animator.StringToHash(triggerName);
        }

        protected override void OnStart()
        {
            animator.ResetTrigger(triggerId);
        }
    }
}
