/*
 * Displays the hit combo: a counter label, a canvas group that the presenter shows, hides or
 * fades, a set of tweens replayed on every Show, and a milestone effect spawned under a parent
 * transform.
 */
using DG.Tweening;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using TMPro;

namespace Gardador.SBW
{
    public class HitComboPageView : Page
    {
        [SerializeField] private TMP_Text counter;
        [SerializeField] private DOTweenAnimation[] animations;
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private Transform reachComboEffectParent;
        [SerializeField] private EffectReachCombo reachComboEffectPrefab;

        public void SpawnReachComboEffect(int count)
        {
            // A new effect instance is created on every call, and this view keeps no reference to
            // it.
            var effect = Instantiate(reachComboEffectPrefab, reachComboEffectParent);
            effect.SetCombo(count);
        }

        public void SetCount(int count) => counter.SetText($"{count}");

        public void Show()
        {
            SetAlpha(1f);
            canvasGroup.gameObject.SetActive(true);
            foreach (var animation in animations)
            {
                // Rewinding before playing restarts each tween from its beginning, even if it is
                // still running or has finished.
                animation.tween.Rewind();
                animation.tween.Play();
            }
        }

        public void Hide()
        {
            canvasGroup.gameObject.SetActive(false);
        }

        public void SetAlpha(float a)
        {
            canvasGroup.alpha = a;
        }
    }
}
