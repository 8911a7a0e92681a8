/*
 * Search helper over the snowball list. Its method scans each ball once and keeps the closest
 * free-moving one inside the range.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public static class SnowBallListExtension
    {
        /// <summary>
        /// Nearest ball within the distance that is still moving freely (not kicked); null when
        /// there is none.
        /// </summary>
        public static SnowBall FindNearestSnowBall(this ISnowBallList snowBallList, Vector3 position, float distance)
        {
            SnowBall result = null;
            var distance2 = float.MaxValue;
            // Compares squared distances throughout, so a ball exactly at the range limit still
            // qualifies.
            var sqrDistance = distance * distance;
            foreach (var ball in snowBallList.BallList)
            {
                var current = (ball.transform.position - position).sqrMagnitude;
                if (sqrDistance < current)
                {
                    continue;
                }
                if (ball.Condition.MoveState != SnowBallMovementState.FreeMove)
                {
                    continue;
                }
                // On a tie the earlier ball in list order stays, since only a strictly closer one
                // replaces it.
                if (result == null || current < distance2)
                {
                    result = ball;
                    distance2 = current;
                }
            }
            return result;
        }
    }
}
