/*
 * Holds the tuning for an arced flight and builds Context objects that compute each flight.
 * SetDestination has to be called before Start, because Start reads the stored destination. Start
 * pulls a target that is too far back to maxDistance. It then derives the duration from speed and
 * minDuration, and the peak height from the launch angle, clamped to the min and max heights. Each
 * Update places the point along the straight line by forwardProgressCurve and lifts it by
 * heightCurve times that height. Once elapsed reaches duration, the point keeps drifting with the
 * last frame's velocity.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/BallisticParabola")]
    public class BallisticParabola : Ballistic
    {
        /// <summary>
        /// Returns the concrete Context so callers can reach SetDestination. The contexts in
        /// BallisticStraight also implement IBallisticContext without that method, so a caller
        /// cannot reach it through the interface that Create returns.
        /// </summary>
        public Context CreateContext()
        {
            return new Context(this);
        }

        public override IBallisticContext Create()
        {
            return new Context(this);
        }

        [SerializeField]
        private float speed = 8.0f;

        [SerializeField]
        private float angle = 45f;

        [SerializeField]
        private AnimationCurve heightCurve = new AnimationCurve(new Keyframe(0, 0, 0, 4), new Keyframe(0.5f, 1f, 0, 0), new Keyframe(1, 0, -4, 0));

        [SerializeField]
        private AnimationCurve forwardProgressCurve = AnimationCurve.Linear(0, 0, 1, 1);

        [SerializeField]
        private float minHeight = 2.0f;

        [SerializeField]
        private float maxHeight = 8.0f;

        [SerializeField]
        private float minDuration = 0.5f;

        [SerializeField]
        private float maxDistance = 100.0f;

        public class Context : IBallisticContext
        {
            /// <summary>
            /// The asset that created this context; every tuning value is read from it when Start
            /// and Update run.
            /// </summary>
            private BallisticParabola ballistic = null;
            private Vector3 Velocity;
            private Vector3 startPosition;
            private Vector3 goalPosition;
            /// <summary>
            /// Set by SetDestination. Start copies it into goalPosition and may shorten it there,
            /// while this field keeps the requested point.
            /// </summary>
            private Vector3 destination;

            private float elapsed;
            private float height;
            private float currentHeight;
            private float duration;

            public Vector3 Position { get; private set; }

            public Context(BallisticParabola ballistic)
            {
                this.ballistic = ballistic;
            }

            public void SetDestination(Vector3 destination)
            {
                this.destination = destination;
            }

            public void Start(Vector3 startPosition, Quaternion startRotation)
            {
                elapsed = 0;
                float goalDistance = Vector3.Distance(startPosition, destination);

                this.startPosition = startPosition;
                this.Position = startPosition;
                goalPosition = destination;
                if (ballistic.maxDistance < goalDistance)
                {
                    goalDistance = ballistic.maxDistance;
                    // A target beyond maxDistance is replaced by the point at maxDistance in the
                    // same direction. For example, with maxDistance 100 a target 150 units away
                    // becomes the point 100 units along that line.
                    goalPosition = startPosition + (goalPosition - startPosition).normalized * goalDistance;
                }

                if (ballistic.speed > 0)
                {
                    // For example, speed 8 over 10 units gives 1.25 seconds. Over 2 units it gives
                    // 0.25 seconds, which the next step raises to minDuration 0.5.
                    duration = goalDistance / ballistic.speed;
                }

                duration = Mathf.Max(duration, ballistic.minDuration);
                // The peak rises by tan(angle) over half the ground distance. At 45 degrees and 10
                // units that is 1 × 5 = 5, inside the 2 to 8 range. At 20 units it would be 10,
                // which the clamp cuts to 8.
                height = Mathf.Tan(ballistic.angle * Mathf.Deg2Rad) * (goalDistance / 2f);
                height = Mathf.Clamp(height, ballistic.minHeight, ballistic.maxHeight);

                this.startPosition = startPosition;
                Position = startPosition;
                Velocity = Vector3.zero;
            }

            public void Update(ref BallisticResult result, float deltaTime, Vector3 currentPosition, Quaternion currentRotation)
            {
                elapsed += deltaTime;
                if (IsCompleted == false)
                {
                    Vector3 previous = Position;
                    float progress = elapsed / duration;
                    float forwardProgress = ballistic.forwardProgressCurve.Evaluate(progress);
                    // The ground point is placed by straight interpolation from the start to the
                    // (possibly shortened) goal, so the arc never bends sideways.
                    Position = startPosition + (goalPosition - startPosition) * forwardProgress;

                    currentHeight = ballistic.heightCurve.Evaluate(progress) * height;

                    // The height is added only on world Y. Because the curve ends at 0, the point
                    // comes down onto the goal when progress reaches 1.
                    Position = Position + new Vector3(0, currentHeight, 0);
                    // The last frame's displacement per second is kept so the point can continue
                    // past the end of the flight.
                    Velocity = (Position - previous) * (1 /deltaTime);
                }
                else
                {
                    // After completion the point moves in a straight line at that last velocity,
                    // including its downward part, instead of stopping at the goal.
                    Position += Velocity * deltaTime;
                }

                result.Position = Position;
                // Rotation is passed through unchanged; this ballistic only drives position.
                result.Rotation = currentRotation;
            }

            public bool IsCompleted => elapsed >= duration;
        }
    }
}
