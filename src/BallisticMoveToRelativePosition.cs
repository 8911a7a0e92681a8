/*
 * Moves an object from its start position toward an offset over a set duration, with an animation
 * curve shaping the progress. Each step the offset is rotated by the current rotation and added to
 * the start position captured in Start, so the object's own facing sets the direction. The
 * rotation is handed back unchanged.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 相対位置へ移動する
    /// </summary>
    [CreateAssetMenu(menuName = "Gardador/SBW/" + nameof(BallisticMoveToRelativePosition))]
    public class BallisticMoveToRelativePosition : Ballistic
    {
        [SerializeField]
        private Vector3 relativePosition;

        [SerializeField]
        private float duration = 1f;

        [SerializeField]
        private AnimationCurve animationCurve;

        public override IBallisticContext Create()
        {
            return new BallisticContext(this);
        }

        private class BallisticContext : IBallisticContext
        {
            private BallisticMoveToRelativePosition ballistic;
            private float elapsed;
            private Vector3 startPosition;

            public BallisticContext(BallisticMoveToRelativePosition ballistic)
            {
                this.ballistic = ballistic;
            }

            public void Start(Vector3 startPosition, Quaternion startRotation)
            {
                elapsed = 0;
                this.startPosition = startPosition;
            }

            public void Update(ref BallisticResult result, float deltaTime
                , Vector3 currentPosition, Quaternion currentRotation)
            {
                elapsed += deltaTime;
                // Normalized time stops at 1; e.g. duration 1 and elapsed 1.3 give 1, so the
                // curve's end value keeps holding the final offset.
                var time = Mathf.Min(elapsed / ballistic.duration, 1f);

                // A curve value of 0.5 places the object halfway along relativePosition; values
                // above 1 overshoot it.
                var relativePosition = ballistic.animationCurve.Evaluate(time) * ballistic.relativePosition;
                result.Position = startPosition + (currentRotation * relativePosition);
                result.Rotation = currentRotation;
            }

            /// <summary>
            /// Completion depends on time alone, not on where the object ends up.
            /// </summary>
            public bool IsCompleted => elapsed >= ballistic.duration;
        }
    }
}
