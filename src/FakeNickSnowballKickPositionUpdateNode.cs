/*
 * Behaviour-tree service that keeps a target transform in position for kicking a snowball toward
 * the player. OnStart picks the nearest free-moving snowball within 40 units. Each update follows
 * that ball while it still moves freely and drops it once it does not. The transform is placed
 * gapLength beyond the target position, on the side away from the player, and snapped to ground.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/FakeNickSnowballKickPositionUpdateNode")]
    public class FakeNickSnowballKickPositionUpdateNode : Service
    {
        [SerializeField] FlexibleTransform targetTransform;
        [SerializeField] FlexibleFloat gapLength = new FlexibleFloat(3);
        [Inject] IDetectedPlayer detectedPlayer;
        [Inject] ISnowBallList snowBallList;
        [Inject] ILocomotorAgent agent;
        /// <summary>
        /// Read once in OnStart and moved on every update.
        /// </summary>
        Transform targetTransformValue;
        SnowBall targetSnowBall;
        Vector3 targetPosition;
        protected override void OnStart()
        {
            targetTransformValue = targetTransform.value;
            targetSnowBall = snowBallList.FindNearestSnowBall(transform.position, 40);
            if (targetSnowBall == null)
            {
                // With no ball, the target is the player's own position, so the gap offset is zero
                // and the transform goes to the ground under the player.
                targetPosition = GetPlayerPosition();
            }
            UpdateTargetTransform();
        }
        protected override void OnUpdate()
        {
            if (targetSnowBall != null)
            {
                if (targetSnowBall.Condition.MoveState == SnowBallMovementState.FreeMove)
                {
                    targetPosition = targetSnowBall.transform.position;
                }
                else
                {
                    // Once dropped, the ball is not picked again during this run, so
                    // targetPosition keeps its last value while the player-relative offset still
                    // updates.
                    targetSnowBall = null;
                }
            }
            UpdateTargetTransform();
        }
        protected override void OnEnd()
        {
            targetSnowBall = null;
        }
        Vector3 GetPlayerPosition()
        {
            var player = detectedPlayer.DetectedPlayer;
            if (player == null)
            {
                // With no player, the reference point is 10 units ahead of this object.
                return transform.forward * 10 + transform.position;
            }
            return player.Position;
        }
        void UpdateTargetTransform()
        {
            var player = GetPlayerPosition();
            var distance = (targetPosition - player).normalized * gapLength.value;
            var position = agent.GetNearestGround(targetPosition + distance);
            targetTransformValue.position = position;
        }
    }
}
