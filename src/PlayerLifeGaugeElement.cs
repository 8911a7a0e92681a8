/*
 * Shows one player's life gauge panel: portrait texture, shared sprite for the fill and back
 * images, ability icons, the current life number and a damage tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class PlayerLifeGaugeElement : MonoBehaviour
    {
        [SerializeField]
        private RawImage playerRawImage;
        [SerializeField]
        private Image gaugeImage;
        [SerializeField]
        private Image gaugeBackImage;

        [SerializeField]
        private TMPro.TMP_Text text;
        [SerializeField]
        private LifeGauge lifeGauge;
        [SerializeField]
        private DOTweenAnimation damageAnimation;
        [SerializeField]
        private PlayerAbilitySlotView abilitySlotView;

        public void SetAbilityIcons(Sprite[] sprites) { abilitySlotView.SetIcons(sprites); }

        public void SetPlayerRawImage(Texture texture) { this.playerRawImage.texture = texture; }

        public void SetGaugeSprite(Sprite sprite)
        {
            gaugeImage.sprite = sprite;
            gaugeBackImage.sprite = sprite;
        }

        /// <summary>
        /// For value 3 and maxValue 4, the fill is 0.75. Clamp01 keeps values above max or below
        /// zero within 0 to 1. A maxValue of 1 or less forces the last color, and SetUpdate(true)
        /// lets the fill tween ignore Unity's time scale.
        /// </summary>
        public void SetGauge(int value, int maxValue)
        {
            float percent = Mathf.Clamp01(value / (float)maxValue);
            lifeGauge.SetForceLastColor(maxValue <= 1);
            lifeGauge.SetFillAmount(percent).SetUpdate(true);

            text.SetText($"{value}");
        }

        public void PlayDamageAnimation() { damageAnimation.DORestart(); }

        /// <summary>
        /// DOKill(true) completes the damage tween before killing it when this element is
        /// destroyed.
        /// </summary>
        private void OnDestroy() { damageAnimation.DOKill(true); }
    }
}
