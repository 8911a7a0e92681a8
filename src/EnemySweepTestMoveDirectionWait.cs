/*
 * Action that waits until a capsule cast from the agent, along the direction of its current
 * velocity, hits something on the given layers, then finishes with success.
 */
using UnityEngine;
using Arbor.BehaviourTree;
using Zenject;
using Arbor;
using Kogane;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemySweepTestMoveDirectionWait")]
    public class EnemySweepTestMoveDirectionWait : ActionBehaviour
    {
        /// <summary>
        /// Fixed cast length that is not serialized, so it cannot be changed from the inspector.
        /// </summary>
        private float distance = 0.1f;

        [SerializeField]
        private LayerMask layerMask;

        [Inject]
        private ILocomotorAgent agent;

        protected override void OnExecute()
        {
            var velocity = agent.Velocity * Time.deltaTime;

            // Trigger colliders are skipped. Until there is a hit, the action keeps running and
            // the cast is repeated on each execute.
            if (agent.CapsuleCast(
                    origin: agent.Position,
                    direction: velocity,
                    hitInfo: out _,
                    maxDistance: distance,
                    layerMask: layerMask,
                    queryTriggerInteraction: QueryTriggerInteraction.Ignore))
            {
                FinishExecute(true);
            }
        }
    }
}
