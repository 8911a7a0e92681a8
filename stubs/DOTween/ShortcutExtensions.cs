// Stand-in for DOTween's Transform/RectTransform shortcuts and target kills as src calls them: each is a tween on the named value.
using System;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random shakeRandom = new System.Random();

        internal static Tweener Vector3Tween(object target, Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, getter, setter, endValue, duration, Vector3.LerpUnclamped, Vector3.Distance);
        }

        internal static Tweener FloatTween(object target, Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(target, getter, setter, endValue, duration, DOTween.FloatInterpolation, DOTween.FloatDistance);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, value => target.localScale = value, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localScale.z, value =>
            {
                Vector3 scale = target.localScale;
                scale.z = value;
                target.localScale = scale;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.localPosition.x, value =>
            {
                Vector3 position = target.localPosition;
                position.x = snapping ? Mathf.Round(value) : value;
                target.localPosition = position;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.localPosition.y, value =>
            {
                Vector3 position = target.localPosition;
                position.y = snapping ? Mathf.Round(value) : value;
                target.localPosition = position;
            }, endValue, duration);
        }

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            Quaternion endValue = Quaternion.LookRotation(towards - target.position);
            return new TweenerCore<Quaternion>(target, () => target.rotation, value => target.rotation = value, endValue, duration, Quaternion.SlerpUnclamped, Quaternion.Angle);
        }

        // The axis-add modes turn by the given angles from where the tween starts; the others turn to the given angles.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd)
            {
                Quaternion startRotation = Quaternion.identity;
                return Vector3Tween(target, () =>
                {
                    startRotation = target.localRotation;
                    return Vector3.zero;
                }, angles =>
                {
                    if (mode == RotateMode.LocalAxisAdd)
                    {
                        target.localRotation = startRotation * Quaternion.Euler(angles);
                    }
                    else
                    {
                        Quaternion parentRotation = target.parent != null ? target.parent.rotation : Quaternion.identity;
                        target.rotation = Quaternion.Euler(angles) * (parentRotation * startRotation);
                    }
                }, endValue, duration);
            }
            // Fast and FastBeyond360 both move each Euler angle on its own from the current
            // localEulerAngles. In DOTween, Fast takes the shortest rotation; here it can turn the
            // long way round. For example, a y angle of 350 heading to 10 runs down through 180
            // instead of crossing 0.
            return Vector3Tween(target, () => target.localEulerAngles, value => target.localEulerAngles = value, endValue, duration);
        }

        // Each of the vibrato steps pushes the position in a new direction by up to strength, fading if asked; it ends where it began.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // The randomness argument is never read here, and every direction is drawn anew. In
            // DOTween, randomness sets how far each new shake direction may stray from the last
            // one.
            Vector3 origin = Vector3.zero;
            Vector3[] directions = null;
            Tweener tweener = FloatTween(target, () =>
            {
                origin = target.localPosition;
                directions = Enumerable.Range(0, Math.Max(1, vibrato)).Select(index => RandomDirection()).ToArray();
                return 0f;
            }, progress =>
            {
                Vector3 position = origin;
                if (progress < 1f)
                {
                    int step = Math.Min(directions.Length - 1, (int)(progress * directions.Length));
                    position += directions[step] * strength * (fadeOut ? 1f - progress : 1f);
                }
                if (snapping)
                {
                    position = new Vector3(Mathf.Round(position.x), Mathf.Round(position.y), Mathf.Round(position.z));
                }
                target.localPosition = position;
            }, 1f, duration);
            return tweener.SetEase(Ease.Linear);
        }

        static Vector3 RandomDirection()
        {
            Vector3 direction = new Vector3((float)shakeRandom.NextDouble() * 2f - 1f, (float)shakeRandom.NextDouble() * 2f - 1f, (float)shakeRandom.NextDouble() * 2f - 1f);
            return direction.sqrMagnitude > 0f ? direction.normalized : Vector3.up;
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2>(target, () => target.anchoredPosition, value => target.anchoredPosition = snapping ? new Vector2(Mathf.Round(value.x), Mathf.Round(value.y)) : value, endValue, duration, Vector2.LerpUnclamped, Vector2.Distance);
        }

        // Kills the tweens whose target is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            Tween[] tweens = TweenManager.Tweens.Where(tween => ReferenceEquals(tween.target, target)).ToArray();
            foreach (Tween tween in tweens)
            {
                tween.Kill(complete);
            }
            return tweens.Length;
        }
    }
}
