/*
 * Covers or reveals the screen with an iris: a canvas group is made opaque while an image is
 * scaled between zero and maxScale with DOTween. The public overloads only choose the duration and
 * easing, and each calls IrisAsync. IrisAsync sets the start state and animates the scale. For an
 * iris-in it also hides the canvas group once the image reaches maxScale.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class IrisShotController : MonoBehaviour, IIrisShotController
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private Image unmaskImage;

        [SerializeField]
        private Vector2 maxScale;

        [SerializeField]
        private float defaultDuration = 0.5f;

        [SerializeField]
        private Ease defaultEase = Ease.Linear;

        public bool IsActive => canvasGroup.alpha > 0;

        public async UniTask IrisInAsync(CancellationToken cancellationToken = default)
        {
             await IrisAsync(true, defaultDuration, defaultEase, cancellationToken);
        }

        public async UniTask IrisInAsync(float duration, Ease ease = Ease.Unset, CancellationToken cancellationToken = default)
        {
            if (ease == Ease.Unset)
            {
                ease = defaultEase;
            }

            await IrisAsync(true, duration, ease, cancellationToken);
        }

        public async UniTask IrisOutAsync(CancellationToken cancellationToken = default)
        {
            await IrisAsync(false, defaultDuration, defaultEase, cancellationToken);
        }

        public async UniTask IrisOutAsync(float duration, Ease ease = Ease.Unset, CancellationToken cancellationToken = default)
        {
            if (ease == Ease.Unset)
            {
                ease = defaultEase;
            }

            await IrisAsync(false, duration, ease, cancellationToken);
        }

        private async UniTask IrisAsync(bool isIn, float duration, Ease ease, CancellationToken cancellationToken = default)
        {
            // An iris-in grows the image from zero to maxScale, and an iris-out shrinks it back.
            // For example, with maxScale (20, 20) an iris-in runs from (0, 0) to (20, 20).
            Vector2 from = isIn ? Vector2.zero : maxScale;
            Vector2 to = isIn ? maxScale : Vector2.zero;

            // The group is made opaque in both directions before the start scale is set,
            // overriding any earlier hidden state.
            canvasGroup.alpha = 1f;
            unmaskImage.rectTransform.localScale = from;

            // With no duration the end state applies at once. For an iris-in the group is hidden
            // and the image is left at maxScale; for an iris-out the group stays opaque with the
            // image at zero.
            if (duration <= 0f)
            {
                if (isIn)
                {
                    canvasGroup.alpha = 0f;
                }

                unmaskImage.rectTransform.localScale = to;
            }
            else
            {
                // Unscaled-time update keeps the iris running while timeScale is 0.
                await unmaskImage.rectTransform.DOScale(to, duration).SetEase(ease).SetUpdate(true).WithCancellation(cancellationToken);

                // Hiding waits for the scale tween to finish, so the group stays opaque for the
                // whole opening.
                if (isIn)
                {
                    canvasGroup.alpha = 0f;
                }
            }
        }
    }
}
