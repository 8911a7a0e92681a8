/*
 * Calculator that tests whether any collider on the chosen layers overlaps the capsule between two
 * points with the given radius, and outputs the answer as a bool.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
    public class OverlapCapsuleCalculator : Calculator
    {
        [SerializeField]
        private FlexibleVector3 point0 = new FlexibleVector3();
        [SerializeField]
        private FlexibleVector3 point1 = new FlexibleVector3();
        [SerializeField]
        private FlexibleFloat radius = new FlexibleFloat();
        [SerializeField]
        public LayerMask layerMask;

        [SerializeField]
        private OutputSlotBool result = default;

        /// <summary>
        /// Reused result buffer. The non-alloc query fills at most its length, so one slot is
        /// enough to tell a hit from a miss.
        /// </summary>
        [SerializeField]
        private Collider[] colliders = new Collider[1];

        public override void OnCalculate()
        {
            var count = Physics.OverlapCapsuleNonAlloc(
                point0.value,
                point1.value,
                radius.value,
                colliders,
                layerMask);

            result.SetValue(1 <= count);

            // Clearing the buffer after each query drops references to the colliders that were
            // hit.
            for (var i = 0; i < colliders.Length; i++)
            {
                colliders[i] = null;
            }
        }
    }
}
