/*
 * Once at start, switches this object's CanvasScaler to match width or height depending on how the
 * screen's aspect compares with the reference size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador
{
    public class CanvasScalerController : MonoBehaviour
    {
        [SerializeField] float width = 1080f;
        [SerializeField] float height = 1920f;
        [SerializeField] bool isMatchWidth = true;

        private Vector2 currentScreen = Vector2.zero;


        #region MonoBehaviour functions

        private void Start()
        {
            this.ApplyCanvasScaler();
        }

        #endregion

        /// <summary>
        /// Aspects are height divided by width, so 1080x1920 gives a threshold of about 1.78. In
        /// width mode a taller screen such as 1080x2340 (about 2.17) sets matchWidthOrHeight to 0.
        /// In height mode a wider one such as 1536x2048 (about 1.33) sets it to 1. Otherwise the
        /// scaler's existing value is kept.
        /// </summary>
        private void ApplyCanvasScaler()
        {
            var canvasScaler = this.GetComponent<CanvasScaler>();
            if (this.isMatchWidth)
            {
                // 長さ補正するかどうかを変更
                var reference = Screen.height / (float)Screen.width;
                var threshold = this.height / this.width;
                if (reference > threshold)
                {
                    canvasScaler.matchWidthOrHeight = 0f;
                }
            }
            else
            {
                // 長さ補正するかどうかを変更
                var reference = Screen.height / (float)Screen.width;
                var threshold = this.height / this.width;
                if (reference < threshold)
                {
                    canvasScaler.matchWidthOrHeight = 1f;
                }
            }
        }
    }
}
