/*
 * Each frame, fits a LWRP projector's far clip plane to the ground below it. A downward raycast,
 * capped at the far clip value read in Start, sets the plane to the hit distance plus a margin.
 * When nothing is hit, the plane goes back to that start value.
 */
using Gardador.SBW;
using ProjectorForLWRP;
using UnityEngine;

namespace Gardador.SBW
{
    public class ShadowProjectorClipPlaneAdjuster : MonoBehaviour
    {
        [SerializeField]
        private float margin = 0.5f;
        [SerializeField]
        private LayerMask raycastMask;
        [SerializeField]
        private ProjectorForLWRP.ProjectorForLWRP projector;

        private float raycastMaxDistance;

        private void Start()
        {
            raycastMaxDistance = projector.projector.farClipPlane;
        }

        private void Update()
        {
            var clipPlane = raycastMaxDistance;

            var rayCastOrigin = projector.transform.position;
            var raycastDirection = Vector3.down;

            if (Physics.Raycast(rayCastOrigin, raycastDirection, out var hit, raycastMaxDistance, raycastMask, QueryTriggerInteraction.Ignore))
            {
                clipPlane = rayCastOrigin.y - hit.point.y + margin;
            }

            projector.projector.farClipPlane = clipPlane;
        }
    }
}
