/*
 * Moves the agent toward a target transform by registering with the injected navigation executer
 * and using the path tracer from EnemyMovePathTraceBase. OnExecute reads the target once and fails
 * the action when it is missing. After that, each NavigationUpdate replans the path from the
 * agent's position to the target's current position.
 */
using Arbor;
using Gardador.SBW;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 指定した位置に接近する動作
    /// Enemy.Approach
    /// </summary>
    public class EnemyMoveApproachTransform : EnemyMovePathTraceBase
    {
        /// <summary>接近対象</summary>
        [SerializeField] private FlexibleTransform approachPoint;

        [Inject] private IEnemyAgentNavigationExecuter navigationExecuter;

        private Transform approachPointValue;
        private Vector3 lastTargetPosition;

        protected override void OnExecute()
        {
            approachPointValue = approachPoint.value;

            if (approachPointValue == null)
            {
                FinishExecute(false);
                return;
            }

            navigationExecuter.StartNavigation(this);

            // Success is reported right after registration; the movement itself goes on under the
            // executer.
            FinishExecute(true);
        }

        public override void NavigationStart(ILocomotorAgent agent)
        {
            if (approachPointValue == null) return;
        }

        public override void NavigationUpdate(ILocomotorAgent agent)
        {
            var targetPosition = approachPointValue.position;
            pathTracer.UpdatePath(agent.Position, targetPosition);
        }
    }
}
