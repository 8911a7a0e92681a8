/*
 * Calculator that keeps a target position within a ring around a center. It pulls the target in
 * when it lies beyond maxDistance, pushes it out when it lies inside minDistance, and otherwise
 * passes it through unchanged.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("Vector3/Vector3.ClampPositionMinMax")]
    [BehaviourTitle("Vector3.ClampPositionMinMax")]
    public class Vector3ClampPositionMinMax : Calculator
    {
        [SerializeField] private FlexibleVector3 target;
        [SerializeField] private FlexibleVector3 center;
        [SerializeField] private FlexibleFloat minDistance;
        [SerializeField] private FlexibleFloat maxDistance;
        [SerializeField] private OutputSlotVector3 output;

        public override void OnCalculate()
        {
            var position = center.value;
            var targetPos = target.value;

            var targetVector = targetPos - position;
            var max = maxDistance.value;
            // Example: center at the origin, target (10, 0, 0) and max 5 give (5, 0, 0). Comparing
            // squared lengths avoids a square root.
            if (targetVector.sqrMagnitude > max * max)
            {
                var vector3 = Vector3.ClampMagnitude(targetVector, max);
                output.SetValue(position + vector3);
                return;
            }
            
            var min = minDistance.value;
            if (targetVector.sqrMagnitude < min * min)
            {
                // Example: min 2 and target (1, 0, 0) give (2, 0, 0). A target exactly at the
                // center has a zero normalized vector, so the result is the center.
                output.SetValue(position + (targetVector.normalized * min));
                return;
            }

            output.SetValue(targetPos);
        }
    }
}
