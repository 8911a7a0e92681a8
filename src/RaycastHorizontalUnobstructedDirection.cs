/*
 * Calculator that searches for a clear horizontal direction around a center point. It rotates the
 * forward vector about the Y axis in equal steps, casts a ray along each step, and outputs the
 * first direction with no hit within the distance.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
    public class RaycastHorizontalUnobstructedDirection : Calculator
    {
        [SerializeField]
        private LayerMask layerMask;
        [SerializeField]
        private FlexibleInt numOfRays = new FlexibleInt(4);
        [SerializeField]
        private FlexibleFloat distance = new FlexibleFloat(10);
        [SerializeField]
        private FlexibleVector3 center = default;
        [SerializeField]
        private FlexibleVector3 forward = default;

        [SerializeField]
        private OutputSlotBool detectUnobstructedDirection = default;
        [SerializeField]
        private OutputSlotVector3 unobstructedDirection = default;

        public override void OnCalculate()
        {
            var d = this.distance.value;
            var n = this.numOfRays.value;
            var f = this.forward.value;
            var c = this.center.value;

            for ( var i = 0; i < n; i++ )
            {
                // The angles are spaced evenly over a full turn, so 4 rays give 0, 90, 180 and 270
                // degrees.
                var angle = i * ( 360.0f / n );
                var ray = Quaternion.Euler( 0, angle, 0 ) * f;
                RaycastHit hit;
                if (!Physics.Raycast(c, ray, out hit, d, layerMask))
                {
                    unobstructedDirection.SetValue(ray);
                    detectUnobstructedDirection.SetValue(true);
                    return;
                }
            }

            // When every ray hits, or there are zero rays, the flag is false and the direction
            // slot receives the center value.
            unobstructedDirection.SetValue(c);
            detectUnobstructedDirection.SetValue(false);
        }
    }
}
