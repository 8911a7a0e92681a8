/*
 * Service that fires one named animator trigger on the injected enemy animator each time its node
 * starts.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAnimationSetTrigger")]
    public class EnemyAnimationSetTrigger : Service
    {
        [SerializeField] string triggerName;

        [Inject] IEnemyAnimator animator;

        int triggerId;

        protected override void OnAwake()
        {
            // The trigger name is turned into an animator id once, at awake, and that id is reused
            // on every start.
            triggerId = Animator.StringToHash(triggerName);
        }

        protected override void OnStart()
        {
            animator.SetTrigger(triggerId);
        }
    }
}
