/*
 * Fits a URP decal projector's depth to the ground below it. A downward raycast, capped at the
 * size.z read in Start, sets the depth to the hit distance plus a margin. It runs in LateUpdate
 * only when depth adjustment is turned on, and after one run the component disables itself unless
 * per-frame adjustment is on.
 */
using Gardador.SBW;
using UnityEngine.Rendering.Universal;
using UnityEngine;

namespace Gardador.SBW
{
    public class DecalProjectorClipPlaneAdjuster : MonoBehaviour
    {
        [SerializeField]
        private float margin = 0.5f;
        [SerializeField]
        private LayerMask raycastMask;
        [SerializeField]
        private DecalProjector projector;
        [SerializeField]
        private bool isAdjustProjectionDepth = false;
        [SerializeField]
        private bool isAdjustEveryFrame = false;

        /// <summary>
        /// Read once in Start, so later adjustments never lengthen the ray beyond the original
        /// depth.
        /// </summary>
        private float raycastMaxDistance;

        private void Start()
        {
            // decalのZ方向の長さを取得
            raycastMaxDistance = projector.size.z;
        }

        private void LateUpdate()
        {
            if (!isAdjustProjectionDepth)
            {
                return;
            }

            AdjustDepth();

            // 毎フレーム更新しないなら一度だけで終了させる
            if (!isAdjustEveryFrame)
            {
                enabled = false;
            }
        }

        private void AdjustDepth()
        {
            // DecalのZ方向の長さを設定する
            var decalLength = raycastMaxDistance;

            var rayCastOrigin = projector.transform.position;
            var raycastDirection = Vector3.down;

            if (Physics.Raycast(rayCastOrigin, raycastDirection, out var hit, raycastMaxDistance, raycastMask, QueryTriggerInteraction.Ignore))
            {
                // With the projector at y 10, a hit at y 8 and margin 0.5, the depth becomes 2.5.
                // With no hit, the original depth is kept.
                decalLength = rayCastOrigin.y - hit.point.y + margin;
            }

            Vector3 projectorSize = projector.size;
            projectorSize.z = decalLength;

            Vector3 projectorPivot = projector.pivot;
            // A pivot z of half the depth keeps the box starting at the projector's origin, e.g.
            // 1.25 for a depth of 2.5.
            projectorPivot.z = decalLength / 2;

            projector.size = projectorSize;
            projector.pivot = projectorPivot;
        }
    }
}
