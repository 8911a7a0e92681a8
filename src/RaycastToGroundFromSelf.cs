/*
 * Calculator that finds the ground below this object by casting a ray down from a point raised by
 * offset. It outputs the hit point lifted by gap, plus a flag saying whether ground was hit.
 * Raising the origin lets surfaces up to offset above the object still be hit.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
	[AddBehaviourMenu("Raycast/Raycast.RaycastToGroundFromSelf")]
	[BehaviourTitle("Raycast.RaycastToGroundFromSelf")]
    public class RaycastToGroundFromSelf : Calculator
    {
        [SerializeField]
        private FlexibleFloat offset = new FlexibleFloat(5);
        [SerializeField]
        private FlexibleFloat distance = new FlexibleFloat(10);
        [SerializeField]
        private FlexibleFloat gap = new FlexibleFloat(0.01f);
        [SerializeField]
        private LayerMask layerMask = default;

        [SerializeField]
        private OutputSlotVector3 groundPosition = default;
        [SerializeField]
        private OutputSlotBool hitGround = default;
        
        public override void OnCalculate()
        {
            var position = transform.position;
            var offsetVector = Vector3.up * offset.value;
            // Example: with the object at y 0, offset 5 and distance 10, the ray spans from y 5
            // down to y -5.
            var startPosition = position + offsetVector;
            var distance = this.distance.value;

            if (RaycastDown(startPosition, out var hitPosition, distance, layerMask.value))
            {
                // The gap lifts the result slightly off the surface: ground at y 0 with gap 0.01
                // gives y 0.01.
                groundPosition.SetValue(hitPosition + new Vector3(0, gap.value, 0));
                hitGround.SetValue(true);
            }
            else
            {
                // On a miss, the output is the raised start point, not the object's own position.
                groundPosition.SetValue(hitPosition);
                hitGround.SetValue(false);
            }
        }

        private bool RaycastDown(Vector3 origin, out Vector3 hitPoint, float distance, int mask)
        {
            if (Physics.Raycast(origin, Vector3.down, out var hit, distance, mask))
            {
                hitPoint = hit.point;
                return true;
            }

            // A miss is retried once from an origin shifted slightly in x and z before giving up.
            if (Physics.Raycast(origin + new Vector3(0.009f, 0, 0.002f), Vector3.down, out hit, distance, mask))
            {
                hitPoint = hit.point;
                return true;
            }

            hitPoint = origin;
            return false;
        }
    }
}
