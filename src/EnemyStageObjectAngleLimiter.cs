/*
 * Exposes an inspector-set angle range in degrees, with the minimum held to -180..0 and the
 * maximum to 0..180, so the range always includes zero.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyStageObjectAngleLimiter : MonoBehaviour
    {
        [SerializeField, Range(-180.0f, 0.0f)]
        private float minAngle = -90f;
        public float MinAngle { get { return minAngle; } }

        [SerializeField, Range(0.0f, 180.0f)]
        private float maxAngle = 90f;
        public float MaxAngle { get { return maxAngle; } }

        private void OnDrawGizmosSelected()
        {
        }
    }
}
