/*
 * Sends any snowball entering this trigger along this object's forward direction and flags it as
 * having hit an obstacle, unless its movement state is UpperBrowOff.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class FixedDirectionReflector : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (!other.gameObject.CompareTag("SnowBall")) return;

            var ball = other.gameObject.GetComponent<SnowBall>();
            if (ball.Condition.MoveState != SnowBallMovementState.UpperBrowOff)
            {
                ball.Movement.ChangeDirection(transform.forward);
                ball.Condition.SetIsHitObstacle(true);
            }
        }
    }
}
