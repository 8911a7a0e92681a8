/*
 * Moves from the position given at Start to a destination over a set duration. An animation curve
 * maps the elapsed fraction to the blend between the two points. OnStart copies the current
 * destination, curve and duration into the single reused context and then hands it to the motor.
 * The action itself finishes immediately.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGadgetMoveLinearAnimationCurve")]
    public class EnemyGadgetMoveLinearAnimationCurve : ActionBehaviour
    {
        [SerializeField]
        private FlexibleVector3 destination;
        [SerializeField]
        private FlexibleFloat duration;
        [SerializeField]
        private FlexibleAnimationCurve animationCurve;

        [Inject]
        private IBallisticMotor motor;

        /// <summary>
        /// One context per node is reused on every start; SetParameter refreshes its values each
        /// time.
        /// </summary>
        private BallisticContext context = new BallisticContext();

        protected override void OnStart()
        {
            base.OnStart();
            // The parameters are copied before Execute, because Update reads goalPosition, curve
            // and duration, and Start does not set them.
            context.SetParameter(destination.value, animationCurve.value, duration.value);
            motor.Execute(context);
        }

        protected override void OnExecute()
        {
            FinishExecute(true);
        }

        private class BallisticContext : IBallisticContext
        {
            private bool arrived;
            private float elapsed;
            private Vector3 currentPosition;
            private Vector3 startPosition;
            private Vector3 goalPosition;
            private float duration;
            private AnimationCurve curve;

            public void Start(Vector3 position, Quaternion rotation)
            {
                // The start point comes from the position passed in at Start, not from the node,
                // so the move always begins where the object stands.
                currentPosition = startPosition = position;
                elapsed = 0;
                arrived = false;

            }

            public void Update(ref BallisticResult result, float deltaTime, Vector3 position, Quaternion rotation)
            {
                elapsed += deltaTime;
                // Arrival is flagged only once elapsed has passed duration, and that same frame
                // still computes a final position.
                if (elapsed > duration)
                {
                    arrived = true;
                }
                // For example, with duration 2 and elapsed 1 the curve is read at 0.5. Past the
                // end the fraction goes above 1, and the curve's own value decides the result.
                float rate = curve.Evaluate(elapsed / duration);
                // Vector3.Lerp clamps rate to the 0 to 1 range, so a curve that overshoots 1 still
                // stops on goalPosition and one below 0 stays at the start.
                currentPosition = Vector3.Lerp(startPosition, goalPosition, rate);
                result.Position = currentPosition;
                result.Rotation = rotation;
            }

            public bool IsCompleted => arrived;

            public void SetParameter(Vector3 destination, AnimationCurve animationCurve, float duration)
            {
                goalPosition = destination;
                curve = animationCurve;
                this.duration = duration;
            }
        }
    }
}
