/*
 * Holds the three images of one player's ice shooter gauge, along with a serialized step count and
 * screen offset. PlayerIceShooterGaugeView reads these to show or hide the images together and to
 * set the stepped and continuous fill amounts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class PlayerIceShooterGaugeElement : MonoBehaviour
    {
        [SerializeField]
        private Image gaugeImage;
        [SerializeField]
        private Image chargeGaugeImage;
        [SerializeField]
        private Image gaugeBackImage;
        /// <summary>
        /// Number of steps the main gauge is cut into by PlayerIceShooterGaugeView.
        /// </summary>
        [SerializeField]
        private int gaugePartition;
        [SerializeField]
        private Vector3 offset;

        public int GaugePartition => gaugePartition;
        public Vector3 Offset => offset;

        public void SetEnableImage(bool isEnable)
        {
            gaugeImage.enabled = isEnable;
            chargeGaugeImage.enabled = isEnable;
            gaugeBackImage.enabled = isEnable;
        }

        public void SetGaugeFillAmount(float value) { gaugeImage.fillAmount = value; }

        public void SetChargeGaugeFillAmount(float value) { chargeGaugeImage.fillAmount = value; }
    }
}
