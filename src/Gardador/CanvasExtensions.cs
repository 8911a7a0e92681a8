/*
 * Maps a world position into a canvas's local rect space through screen space.
 */
using UnityEngine;

namespace Gardador
{
    public static class CanvasExtensions
    {
        /// <summary>
        ///     ワールド座標をCanvas上の座標に変換します。
        /// </summary>
        public static Vector3 WorldToLocalPoint(this Canvas self, Vector3 worldPosition)
        {
            // The point is projected with the main camera, but unprojected with the canvas's own
            // camera.
            var screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPosition);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(self.transform as RectTransform, screenPos,
                self.worldCamera, out var localPos);
            return localPos;
        }
    }
}
