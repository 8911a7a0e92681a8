/*
 * Fades a full-screen canvas group between transparent and opaque with DOTween, awaitable through
 * UniTask. The public overloads only choose the duration and easing, and each calls FadeAsync.
 * FadeAsync first snaps the alpha to the start value, so every fade runs from its start point
 * rather than from the current alpha.
 */
using System;
using System.Threading;
using UnityEngine;
using DG.Tweening;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    public class FadeController : MonoBehaviour, IFadeController
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private float defaultDuration = 0.5f;

        [SerializeField]
        private Ease defaultEase = Ease.Linear;

        public bool IsActive => canvasGroup.alpha > 0;

        public async UniTask FadeInAsync(CancellationToken cancellationToken = default)
        {
            // Fading in goes from opaque to transparent, revealing what is beneath; fading out
            // covers the screen.
            await FadeAsync(1f, 0f, defaultDuration, defaultEase, cancellationToken);
        }

        public async UniTask FadeInAsync(float duration, Ease ease = Ease.Unset, CancellationToken cancellationToken = default)
        {
            // Ease.Unset means use the Inspector default, since an optional parameter cannot
            // default to a serialized field.
            if (ease == Ease.Unset)
            {
                ease = defaultEase;
            }

            await FadeAsync(1f, 0f, duration, ease, cancellationToken);
        }

        public async UniTask FadeOutAsync(CancellationToken cancellationToken = default)
        {
            await FadeAsync(0f, 1f, defaultDuration, defaultEase, cancellationToken);
        }

        public async UniTask FadeOutAsync(float duration, Ease ease = Ease.Unset, CancellationToken cancellationToken = default)
        {
            if (ease == Ease.Unset)
            {
                ease = defaultEase;
            }

            await FadeAsync(0f, 1f, duration, ease, cancellationToken);
        }

        private async UniTask FadeAsync(float from, float to, float duration, Ease ease, CancellationToken cancellationToken = default)
        {
            canvasGroup.alpha = from;

            // A zero or negative duration sets the end alpha at once without creating a tween.
            if (duration <= 0f)
            {
                canvasGroup.alpha = to;
            }
            else
            {
                // SetUpdate(true) runs the tween on unscaled time, so fades progress while
                // timeScale is 0. The token can end the await early.
                await canvasGroup.DOFade(to, duration).SetEase(ease).SetUpdate(true).WithCancellation(cancellationToken);
            }
        }
    }
}
