/*
 * Moves straight ahead along the current facing at a constant speed until a set distance has been
 * covered. Update builds on the position and rotation passed in each frame, not on a stored start
 * point, so a caller that turns the object also turns the path. Distance is counted as speed ×
 * deltaTime. With speed 4 and distance 10, the run completes after 2.5 seconds of updates.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/BallisticStraight")]
    public class BallisticStraight : Ballistic
    {
        public override IBallisticContext Create()
        {
            return new BallisticContext(this);
        }

        [SerializeField]
        private float speed = 4f;

        [SerializeField]
        private float distance = 10f;

        private class BallisticContext : IBallisticContext
        {
            private BallisticStraight ballistic = null;
            private float movedDistance;

            public BallisticContext(BallisticStraight ballistic)
            {
                this.ballistic = ballistic;
            }

            public void Start(Vector3 startPosition, Quaternion startRotation)
            {
                // Resetting the counter lets one context run again after it has completed.
                movedDistance = 0;
            }

            public void Update(ref BallisticResult result, float deltaTime, Vector3 currentPosition, Quaternion currentRotation)
            {
                var forward = currentRotation * Vector3.forward;
                movedDistance += ballistic.speed * deltaTime;
                // The step length equals the amount just added to movedDistance, so the counted
                // distance matches the distance actually moved.
                var velocity = forward * (ballistic.speed * deltaTime);
                result.Position = currentPosition + velocity;
                result.Rotation = currentRotation;
            }

            public bool IsCompleted => movedDistance >= ballistic.distance;
        }
    }
}
