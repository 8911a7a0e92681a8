/*
 * Casts a ray from origin along direction, up to distance, against layerMask. On a hit it outputs
 * the hit point and reports success; otherwise it reports failure and leaves hitPosition
 * unchanged.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    public class PhysicsRaycast : ActionBehaviour
    {
        [SerializeField] private FlexibleVector3 origin;
        /// <summary>
        /// By default the ray points straight down and reaches 10 units.
        /// </summary>
        [SerializeField] private FlexibleVector3 direction = new FlexibleVector3(Vector3.down);
        [SerializeField] private FlexibleFloat distance = new FlexibleFloat(10f);
        [SerializeField] private LayerMask layerMask;
        [SerializeField] private OutputSlotVector3 hitPosition;

        protected override void OnExecute()
        {
            if(Raycast(origin.value, direction.value, out var hitPoint, distance.value, layerMask.value))
            {
                hitPosition.SetValue(hitPoint);
                FinishExecute(true);
            }
            else
            {
                FinishExecute(false);
            }
        }

        private bool Raycast(Vector3 origin,  Vector3 direction, out Vector3 hitPoint, float distance, int mask)
        {
            if(Physics.Raycast(origin, direction, out var raycastHit, distance, mask))
            {
                hitPoint = raycastHit.point;
                return true;
            }
            else if (Physics.Raycast(origin + new Vector3(0.009f, 0f, 0.002f), direction, out raycastHit, distance, mask))
            {
                hitPoint = raycastHit.point;
                return true;
            }
            else
            {
                // On a miss the out value is the unshifted origin, but OnExecute does not output
                // it.
                hitPoint = origin;
                return false;
            }
        }
    }
}
