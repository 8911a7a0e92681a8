/*
 * Makes the enemy chase the detected player by passing itself to the navigation executer and
 * finishing at once. It fails only when no player is detected. During navigation the path is
 * recomputed only after the player has moved at least moveDistance from the last targeted point,
 * and navigation never reports completion.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyFollowPlayer")]
    public class EnemyFollowPlayer : EnemyMovePathTraceBase
    {
        [SerializeField] FlexibleFloat moveDistance = new FlexibleFloat(1f);

        [Inject] IDetectedPlayer detectedPlayer;
        [Inject] IEnemyAgentNavigationExecuter navigationExecuter;
        Vector3 lastTargetPosition;
        bool hasMoved;

        protected override void OnStart()
        {

        }
        protected override void OnExecute()
        {
            if (detectedPlayer.DetectedPlayer == null)
            {
                FinishExecute(false);
                return;
            }

            navigationExecuter.StartNavigation(this);
            FinishExecute(true);
        }

        public override void NavigationStart(ILocomotorAgent agent)
        {

            var target = detectedPlayer.DetectedPlayer;
            if (target == null) { return; }

            // The seed is offset by moveDistance+1 on each axis, which is farther than
            // moveDistance, so the first update always computes a path.
            lastTargetPosition = target.Position + Vector3.one * (moveDistance.value + 1f);
            hasMoved = false;
        }
        public override void NavigationUpdate(ILocomotorAgent agent)
        {

            var target = detectedPlayer.DetectedPlayer;
            if (target == null) { return; }

            // The threshold is squared to compare with sqrMagnitude; a moveDistance of 2 gives 4.
            var moveDist = moveDistance.value;
            moveDist *= moveDist;
            var targetPos = target.Position;


            if ((targetPos - lastTargetPosition).sqrMagnitude >= moveDist)
            {
                pathTracer.UpdatePath(agent.Position, targetPos);
                lastTargetPosition = targetPos;
                hasMoved = true;
            }
            else if (hasMoved)
            {
                // Once the enemy itself is within moveDistance of the player, the marker moves to
                // the player, so the path is recomputed only after the player moves that far
                // again.
                if ((targetPos - transform.position).sqrMagnitude < moveDist)
                {
                    hasMoved = false;
                    lastTargetPosition = targetPos;
                }
            }
        }

        public override bool NavigationCompleted(ILocomotorAgent agent)
        {
            return false;
        }
    }
}
