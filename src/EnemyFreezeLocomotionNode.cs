/*
 * Service that freezes the enemy's locomotion for the span of its node, calling StartFreeze on
 * start and StopFreeze on end.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyFreezeLocomotionNode : Service
    {
        [Inject]
        private ILocomotorAgent locomotorAgent;

        protected override void OnStart()
        {
            locomotorAgent.StartFreeze();
        }

        protected override void OnEnd()
        {
            locomotorAgent.StopFreeze();
        }
    }
}
