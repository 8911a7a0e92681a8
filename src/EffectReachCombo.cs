/*
 * Combo popup that shows a count as text and destroys its own GameObject when the text tween
 * completes. TakeUntilDestroy ties the subscription to this component's lifetime.
 */
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EffectReachCombo : MonoBehaviour
    {
        [SerializeField]
        private DOTweenAnimation textAnimation;
        [SerializeField]
        private TMP_Text comboText;

        public void SetCombo(int count)
        {
            comboText.SetText($"{count}");
        }

        private void Start()
        {
            textAnimation.tween
                .OnCompleteAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe(_ => Destroy(gameObject));
        }
    }
}
