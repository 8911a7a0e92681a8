using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    /// <summary>
    /// Gauge image whose fill follows the life ratio. Its colour is picked from colors, ordered
    /// from full life down to empty, each covering an equal part of the gauge.
    /// </summary>
    public class LifeGauge : MonoBehaviour
    {
        [SerializeField] private Image fillImage;
        [SerializeField] private float duration = 0.2f;
        [SerializeField] private Color[] colors;

        private Tweener tweener;
        private bool isForceLastColor;

        /// <summary>
        /// With force set, the gauge always shows the last colour, whatever its fill.
        /// </summary>
        public void SetForceLastColor(bool isForce)
        {
            isForceLastColor = isForce;
        }

        /// <summary>
        /// The colour changes at once; the fill moves to the value over the duration.
        /// </summary>
        public Tweener SetFillAmount(float value)
        {
            if (colors.Length > 0)
            {
                var index = isForceLastColor
                    ? colors.Length - 1
                    : Mathf.Clamp(Mathf.FloorToInt((1f - value) * colors.Length), 0, colors.Length - 1);
                fillImage.color = colors[index];
            }

            Utility.KillTween(ref tweener);
            tweener = fillImage.DOFillAmount(value, duration);
            return tweener;
        }

        private void OnDestroy()
        {
            Utility.KillTween(ref tweener);
        }
    }
}
