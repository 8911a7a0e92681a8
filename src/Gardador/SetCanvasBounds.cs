/*
 * Once at start, fits this object's RectTransform anchors to the screen's safe area.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Gardador
{
    /// <summary>
    /// 指定した領域の中にCanvasRectを割り当てる
    /// </summary>
    public class SetCanvasBounds : MonoBehaviour
    {
        private Vector2 currentScreen = Vector2.zero;

        #region MonoBehaviour functions

        void Start()
        {
            ApplySafeArea(Screen.safeArea);
        }

        #endregion

        /// <summary>
        /// SafeAreaを適用する
        /// </summary>
        private void ApplySafeArea(Rect area)
        {
            var rectTransform = GetComponent<RectTransform>();

            // The safe area is in pixels from the bottom-left, and dividing by the screen size
            // turns it into 0..1 anchors. Example: on a 1125x2436 screen with a safe area from y
            // 102 to 2304, the anchors run from about 0.042 to 0.946 vertically.
            var minAnchor = area.position;
            var maxAnchor = area.position + area.size;

            minAnchor.x /= Screen.width;
            minAnchor.y /= Screen.height;
            maxAnchor.x /= Screen.width;
            maxAnchor.y /= Screen.height;

            rectTransform.anchorMin = minAnchor;
            rectTransform.anchorMax = maxAnchor;
        }
    }
}
