/*
 * Shows the boss name and life gauge on a page. SetGauge turns HP into a 0-1 fill and plays a
 * shake with a name-colour flash whenever HP drops, and SetAlpha fades the whole panel. Tweens are
 * killed before being replaced and again in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class BossLifeGaugePageView : Page
    {
        [SerializeField] private RectTransform root;
        [SerializeField] private LocalizeString localizeString;
        [SerializeField] private TMPro.TMP_Text nameText;
        [SerializeField] private LifeGauge lifeGauge;
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private Color nameTextColor;
        [SerializeField] private Color damageNameTextColor;
        [SerializeField] private float damageFlashDuration;
        [SerializeField] private float alphaDuration;
        [SerializeField] private ShakeTweenSetting shakeTweenSetting;

        private Sequence damageSequence;
        private Tweener alphaTweener;
        private float prevValue;

        public void SetEntry(string entryName)
        {
            // Null or empty keys leave the current name as it is.
            if (string.IsNullOrEmpty(entryName))
            {
                return;
            }

            localizeString.SetEntry(entryName);
        }

        public void SetGauge(float value, float maxValue)
        {
            // For example, 300 of 1000 fills 0.3; ratios outside 0-1 are clamped.
            var t = Mathf.Clamp01(value / maxValue);
            lifeGauge.SetFillAmount(t).SetUpdate(true);

            // prevValue starts at 0, so the first call never flashes; a drop such as 500 to 450
            // does, and equal or higher values do not.
            if (prevValue > value)
            {
                DamageEffect(t);
            }

            prevValue = value;
        }

        public void SetAlpha(float value, bool isPlayAnimation = true)
        {
            alphaTweener?.Kill();
            // Killing the running fade first keeps two fades from fighting over alpha;
            // isPlayAnimation false uses zero duration.
            alphaTweener = canvasGroup.DOFade(value, isPlayAnimation ? alphaDuration : 0);
        }

        public void DamageEffect(float value)
        {
            var half = damageFlashDuration * 0.5f;
            // Kill(true) completes the previous flash, so its shake and colour reach their end
            // state before the new one starts.
            damageSequence?.Kill(true);
            damageSequence = DOTween.Sequence();
            damageSequence.Append(shakeTweenSetting.DOAnimation(root));
            // The flash to the damage colour runs alongside the shake and fades back over a second
            // half, e.g. 0.2 s in total gives 0.1 s each way.
            damageSequence.Join(nameText.DOColor(damageNameTextColor, half));
            damageSequence.Append(nameText.DOColor(nameTextColor, half));
            damageSequence.SetUpdate(true);
        }

        private void Start()
        {
            nameText.color = nameTextColor;
        }

        private void OnDestroy()
        {
            Utility.KillTween(ref damageSequence);
            Utility.KillTween(ref alphaTweener);
        }
    }
}
