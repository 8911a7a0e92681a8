/*
 * Draws the hold-to-skip gauge: a canvas group that fades in and out, and an image whose fill
 * amount is tweened toward 1 over the hold time. Setup must run before ShowGauge or HideGauge,
 * because both use the tween that Setup creates.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class SkipGaugeView : Page
    {
        [SerializeField] private float alphaDuration = 0.25f;
        [SerializeField] private float skipButtonPressTimeSecond = 1f;

        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private Image gaugeImage;
        private Tweener gaugeAnimationTweener;
        private Tweener alphaTweener;

        public float SkipButtonPressTimeSecond => skipButtonPressTimeSecond;

        public void Setup(float skipButtonPressTimeSecond)
        {
            canvasGroup.alpha = 0;
            gaugeAnimationTweener?.Kill();
            // SetAutoKill(false) keeps the finished tween reusable, so each ShowGauge can Restart
            // it. SetLink ties the tween's lifetime to this GameObject.
            gaugeAnimationTweener = DOTween
                .To(() => gaugeImage.fillAmount, num => gaugeImage.fillAmount = num, 1, skipButtonPressTimeSecond)
                .Pause().SetAutoKill(false).SetLink(gameObject);
        }

        public void ShowGauge()
        {
            SetAlpha(1);
            gaugeAnimationTweener.Restart();
        }

        public void HideGauge()
        {
            SetAlpha(0);
            // Empties the fill and pauses the tween, so a new press restarts from an empty gauge.
            gaugeImage.fillAmount = 0;
            gaugeAnimationTweener.Pause();
        }

        private void SetAlpha(float value)
        {
            // Killing the previous fade first stops a show tween and a hide tween from fighting
            // over the alpha.
            alphaTweener?.Kill();
            alphaTweener = canvasGroup.DOFade(value, alphaDuration);
        }

        private void OnDestroy()
        {
            Utility.KillTween(ref gaugeAnimationTweener, false);
            Utility.KillTween(ref alphaTweener, false);
        }
    }
}
