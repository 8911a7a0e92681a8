/*
 * Attack trigger shaped like an expanding ring: a contact counts only when it is farther from the
 * center than the ring's inner edge.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyAttackTriggerShockWave : EnemyAttackTrigger
    {
        [SerializeField]
        private float radius = 0.32f;

        [SerializeField]
        private float collideWidth = 0.5f;

        protected override void OnTriggerEnter(Collider other)
        {
            if (!IsHit(other))
            {
                return;
            }
            
            base.OnTriggerEnter(other);
        }

        protected override void OnTriggerStay(Collider other)
        {
            if (!IsHit(other))
            {
                return;
            }
            
            base.OnTriggerStay(other);
        }

        private bool IsHit(Collider other)
        {
            var scale = transform.localScale.y;
            // The inner edge is the scaled radius minus the band width; e.g. radius 0.32 at Y
            // scale 5 gives 1.6 − 0.5 = 1.1, so targets within 1.1 are ignored. Only the Y scale
            // is read.
            var range = radius * scale - collideWidth;
            if (range < 0f)
            {
                // While the ring is thinner than its band width, every contact counts.
                return true;
            }

            return Vector3.Distance(transform.position, other.transform.position) > range;
        }
    }
}
