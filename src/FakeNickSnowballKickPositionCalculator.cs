/*
 * Arbor calculator that picks a ground point from which to kick a snowball toward the player. It
 * places the point gapLength beyond the nearest free-moving snowball, on the side away from the
 * player, snapped to ground by the locomotor agent.
 */
using Arbor;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/FakeNickSnowballKickPositionCalculator")]
    public class FakeNickSnowballKickPositionCalculator : Calculator
    {
        [SerializeField] OutputSlotVector3 output;
        [SerializeField] FlexibleFloat gapLength = new FlexibleFloat(3);

        [Inject] IDetectedPlayer detectedPlayer;
        [Inject] ISnowBallList snowBallList;
        [Inject] ILocomotorAgent agent;
        public override void OnCalculate()
        {
            var player = detectedPlayer.DetectedPlayer;
            if (player == null)
            {
                // With no player, the output is a point 10 units ahead.
                output.SetValue(transform.forward * 10 + transform.position);
                return;
            }
            // Searches within 1000 units; with no ball found, the output is the player's position.
            SnowBall ball = snowBallList.FindNearestSnowBall(transform.position, 1000);
            if (ball == null)
            {
                output.SetValue(player.Position);
                return;
            }
            var ballPosition = ball.transform.position;
            // The direction runs from the player to the ball, so the point lies behind the ball.
            // Example: a ball 5 units east of the player with gap 3 gives a point 8 units east
            // before ground snapping.
            var distance = (ball.transform.position - player.Position).normalized * gapLength.value;
            output.SetValue(agent.GetNearestGround(ballPosition + distance));
        }
    }
}
