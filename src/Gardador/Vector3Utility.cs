/*
 * Converts a screen-space position into a world point by adding a depth to its z and passing the
 * result to Camera.ScreenToWorldPoint.
 */
using UnityEngine;

namespace Gardador
{
    public class Vector3Utility
    {
        public static Vector3 ScreenOverlayToWorldPosition(RectTransform target, float depth, Camera camera)
        {
            return ScreenOverlayToWolrdPosition(target.position, depth, camera);
        }

        public static Vector3 ScreenOverlayToWolrdPosition(RectTransform target, Camera camera)
        {
            // The depth is the camera's distance from the world origin. For example, a camera at
            // (0, 0, -10) gives 10.
            float distanceToOrigin = Vector3.Distance(Vector3.zero, camera.transform.position);
            return ScreenOverlayToWolrdPosition(target.position, distanceToOrigin, camera);
        }

        public static Vector3 ScreenOverlayToWolrdPosition(Vector3 pos, float depth, Camera camera)
        {
            Vector3 scrPos = pos;
            // The depth is added to the position's existing z rather than replacing it.
            scrPos.z += depth;
            return camera.ScreenToWorldPoint(scrPos);
        }
    }
}
