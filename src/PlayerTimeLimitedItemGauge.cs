/*
 * Shows a value on a filled gauge by writing it straight into one image's fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class PlayerTimeLimitedItemGauge : MonoBehaviour
    {
        [SerializeField]
        private Image gaugeImage;

        public void Fill(float value)
        {
            gaugeImage.fillAmount = value;
        }
    }
}
