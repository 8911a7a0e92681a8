/*
 * Makes the enemy run from the detected player by passing this object to the navigation executer,
 * which calls NavigationUpdate to steer a path. The node finishes on its first execution: it
 * succeeds if a player is detected and fails otherwise. The navigation never reports completion.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyEvadePlayer")]
    public class EnemyEvadePlayer : EnemyMovePathTraceBase
    {

        [Tooltip("逃げる際に、前方を見る距離"),SerializeField] FlexibleFloat lookAheadDistance = new FlexibleFloat(5f);
        [Tooltip("ターゲット前方の予測距離、値が小さいほど予測距離が少ない"),SerializeField] FlexibleFloat targetDistPrediction = new FlexibleFloat(5f);
        [Tooltip("前方注視距離を予測するための乗数"),SerializeField] FlexibleFloat targetDistPredictionMulti = new FlexibleFloat(20f);

        Vector3 destinationPoint;

        [Inject] IDetectedPlayer detectedPlayer;
        [Inject] IEnemyAgentNavigationExecuter navigationExecuter;

        Vector3 targetPosition;
        /// <summary>開始時</summary>
        protected override void OnStart()
        {
            if (detectedPlayer.DetectedPlayer != null)
                targetPosition = detectedPlayer.DetectedPlayer.Position;
        }

        /// <summary>実行</summary>
        protected override void OnExecute()
        {
            if (detectedPlayer.DetectedPlayer == null)
            {
                FinishExecute(false);
                return;
            }

            targetPosition = detectedPlayer.DetectedPlayer.Position;

            navigationExecuter.StartNavigation(this);
            FinishExecute(true);
        }

        public override void NavigationUpdate(ILocomotorAgent agent)
        {
            pathTracer.UpdatePath(agent.Position, Target(agent));
        }

        private Vector3 Target(ILocomotorAgent agent)
        {
            var follow = detectedPlayer.DetectedPlayer.FollowPoint;
            var agentPos = agent.Position;
            var targetDist = (follow.position - agentPos).magnitude;
            var agentVelo = agent.Velocity.magnitude;
            var distPredict = 0f;
            // Slow agents use targetDistPrediction itself as the multiplier; faster agents use
            // distance over speed times targetDistPredictionMulti. For example, with the defaults
            // 5 and 20, a player 10 away and a speed of 4: 4 exceeds 10/5 = 2, so distPredict =
            // 10/4*20 = 50. A player that moved 0.1 since the last call is then predicted 5
            // further along that line.
            if (agentVelo <= targetDist / targetDistPrediction.value)
            {
                distPredict = targetDistPrediction.value;
            }
            else
            {
                distPredict = targetDist / agentVelo * targetDistPredictionMulti.value;
            }
            // targetPosition still holds the player's point from the previous call, so the
            // difference is its movement since then.
            var oldTargetPosition = targetPosition;
            targetPosition = follow.position;
            var predictedPosition = targetPosition + (targetPosition - oldTargetPosition) * distPredict;

            // The destination lies lookAheadDistance from the agent, directly away from the
            // predicted point.
            destinationPoint = agentPos + (agentPos - predictedPosition).normalized * lookAheadDistance.value;

            return destinationPoint;
        }

        public override bool NavigationCompleted(ILocomotorAgent agent)
        {
            return false;
        }

    }
}
