/*
 * True when a detected player is inside a distance band around the agent and the agent faces them
 * within angleRange. Distances are compared squared, so no square root is taken.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyConditionLookPlayer : EnemyCondition
    {
        [SerializeField]
        private float maxRange = 3f;

        [SerializeField]
        private float minRange = 0f;

        [SerializeField]
        private float angleRange = 10f;

        [Inject]
        protected ILocomotorAgent agent = null;

        [Inject]
        protected IDetectedPlayer detectedPlayer = null;

        public override bool Evaluate()
        {
            if (detectedPlayer.DetectedPlayer == null)
            {
                return false;
            }

            var targetPosition = detectedPlayer.DetectedPlayer.Position;

            if (!Within(targetPosition))
            {
                return false;
            }

            return agent.IsFaceLookToTarget(targetPosition, angleRange);
        }

        private bool Within(Vector3 targetPosition)
        {
            var distanceVector = targetPosition - agent.Position;
            var distance = distanceVector.sqrMagnitude;
            // e.g. maxRange 3 compares the squared distance against 9; a player at exactly 3 still
            // passes.
            if (distance > maxRange * maxRange)
            {
                return false;
            }

            // A minimum of zero accepts any distance up to the maximum, including zero.
            if (minRange == 0)
            {
                return true;
            }

            // Strictly greater, so a player at exactly minRange fails.
            return (distance > (minRange * minRange));
        }
    }
}
