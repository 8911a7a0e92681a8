/*
 * Moves an object straight along its forward axis while its speed changes by a fixed acceleration
 * each step, clamped between a minimum and a maximum. The asset holds only the tuning values.
 * Create hands out a BallisticContext that keeps the per-flight speed and travelled distance, so
 * one asset can drive several flights at once. Start must run before Update, and the flight counts
 * as complete once the summed travel reaches distance.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 各方向へ等加速度で移動し続ける
    /// </summary>
    [CreateAssetMenu(menuName = "Gardador/SBW/" + nameof(BallisticLinearUniformlyAccelerated))]
    public class BallisticLinearUniformlyAccelerated : Ballistic
    {
        [SerializeField]
        private float startSpeed = 3f;

        [SerializeField]
        private float acceleration = 1f;

        [SerializeField]
        private float maxSpeed = 10;

        [SerializeField]
        private float minSpeed = 0.5f;

        [SerializeField]
        private float distance = 10f;

        public override IBallisticContext Create()
        {
            return new BallisticContext(this);
        }

        public class BallisticContext : IBallisticContext
        {
            private BallisticLinearUniformlyAccelerated ballistic;

            private float currentSpeed;
            private Vector3 currentPosition;
            private Quaternion currentRotation;

            private float movedDistance;

            /// <summary>
            /// Completion uses the path length summed in Update, not the straight-line distance
            /// from the start point.
            /// </summary>
            public bool IsCompleted => movedDistance >= ballistic.distance;

            public BallisticContext(BallisticLinearUniformlyAccelerated ballistic)
            {
                this.ballistic = ballistic;
            }

            public void Start(Vector3 startPosition, Quaternion startRotation)
            {
                currentSpeed = ballistic.startSpeed;
                currentPosition = startPosition;
                currentRotation = startRotation;
                movedDistance = 0f;
            }

            public void Update(ref BallisticResult result, float deltaTime
                , Vector3 currentPosition, Quaternion currentRotation)
            {
                var dir = currentRotation * Vector3.forward;
                // Distance and position use the speed from before this step's acceleration; e.g.
                // speed 3, acceleration 1 and delta 0.02 move 0.06, and then speed becomes 3.02.
                movedDistance += (currentSpeed * deltaTime);
                // The position is advanced from the pose the caller passes in, so outside moves of
                // the transform carry over into the next step.
                currentPosition += dir * (currentSpeed * deltaTime);
                currentSpeed += ballistic.acceleration * deltaTime;
                // A negative acceleration cannot slow the motion below minSpeed, and a positive
                // one cannot push it past maxSpeed.
                currentSpeed = Mathf.Clamp(currentSpeed, ballistic.minSpeed, ballistic.maxSpeed);

                result.Position = currentPosition;
                result.Rotation = currentRotation;
            }
        }
    }
}
