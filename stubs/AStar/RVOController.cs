// Stand-in for A* Pathfinding's RVO controller and movement utilities: with no other agents simulated, the agent heads straight for its target at the speed asked.
using UnityEngine;

namespace Pathfinding.RVO
{
    public class RVOController : MonoBehaviour
    {
        private Vector3 target;
        private float speed;

        public void SetTarget(Vector3 position, float speed, float maxSpeed)
        {
            target = position;
            this.speed = Mathf.Min(speed, maxSpeed);
        }

        public Vector3 CalculateMovementDelta(Vector3 position, float deltaTime)
        {
            Vector3 toTarget = target - position;
            toTarget.y = 0f;
            return Vector3.ClampMagnitude(toTarget, speed * deltaTime);
        }
    }
}

namespace Pathfinding.Util
{
    public static class MovementUtilities
    {
        // Limits the speed to maxSpeed times slowdownFactor; when slowWhenNotFacingTarget, a direction away from forward slows it further (half speed side-on, a tenth facing away).
        public static Vector2 ClampVelocity(Vector2 velocity, float maxSpeed, float slowdownFactor, bool slowWhenNotFacingTarget, Vector2 forward)
        {
            float limit = maxSpeed * slowdownFactor;
            if (slowWhenNotFacingTarget && velocity.sqrMagnitude > 0f && forward.sqrMagnitude > 0f)
            {
                float facing = Vector2.Dot(velocity.normalized, forward.normalized);
                limit *= Mathf.Clamp(0.5f + 0.5f * facing, 0.1f, 1f);
            }
            return Vector2.ClampMagnitude(velocity, limit);
        }
    }
}
