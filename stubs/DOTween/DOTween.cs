// Stand-in for DOTween's entry points and tween settings/control extensions as src calls them; the tweens run on the engine loop.
using System;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly Func<float, float, float, float> FloatInterpolation = (from, to, time) => from + (to - from) * time;
        internal static readonly Func<float, float, float> FloatDistance = (from, to) => Math.Abs(to - from);

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(null, getter, setter, endValue, duration, FloatInterpolation, FloatDistance);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int>(null, getter, setter, endValue, duration, (from, to, time) => Mathf.RoundToInt(from + (to - from) * time), (from, to) => Math.Abs(to - from));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2>(null, getter, setter, endValue, duration, Vector2.LerpUnclamped, Vector2.Distance);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color>(null, getter, setter, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(null, () => getter().a, alpha =>
            {
                Color color = getter();
                color.a = alpha;
                setter(color);
            }, endValue, duration, FloatInterpolation, FloatDistance);
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new TweenerCore<float>(null, () => from, value => onVirtualUpdate(value), to, duration, DOTween.FloatInterpolation, DOTween.FloatDistance);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.easeType = ease;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease, float overshoot) where T : Tween
        {
            tween.SetEase(ease).easeOvershootOrAmplitude = overshoot;
            return tween;
        }

        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.isIndependentUpdate = isIndependentUpdate;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops == 0 ? 1 : loops;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.SetLoops(loops).loopType = loopType;
            return tween;
        }

        public static T SetLink<T>(this T tween, GameObject gameObject) where T : Tween
        {
            tween.link = gameObject;
            tween.hasLink = true;
            return tween;
        }

        public static T SetAutoKill<T>(this T tween, bool autoKillOnCompletion) where T : Tween
        {
            tween.autoKill = autoKillOnCompletion;
            return tween;
        }

        public static T SetSpeedBased<T>(this T tween, bool isSpeedBased = true) where T : Tween
        {
            tween.isSpeedBased = isSpeedBased;
            return tween;
        }

        public static T From<T>(this T tweener) where T : Tweener
        {
            tweener.SetFrom();
            return tweener;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T OnKill<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onKill = action;
            return tween;
        }

        public static Sequence Append(this Sequence sequence, Tween tween)
        {
            sequence.Add(tween, sequence.Duration);
            return sequence;
        }

        public static Sequence Join(this Sequence sequence, Tween tween)
        {
            sequence.Add(tween, sequence.LastInsertTime);
            return sequence;
        }

        public static Sequence AppendInterval(this Sequence sequence, float interval)
        {
            sequence.AddInterval(interval);
            return sequence;
        }

        public static Sequence AppendCallback(this Sequence sequence, TweenCallback callback)
        {
            sequence.AddCallback(callback, sequence.Duration);
            return sequence;
        }
    }

    // Control calls are extensions, so calling them on a null tween does nothing.
    public static class TweenExtensions
    {
        public static void Kill(this Tween tween, bool complete = false)
        {
            tween?.Kill(complete);
        }

        public static void Complete(this Tween tween)
        {
            tween?.CompleteTween();
        }

        public static void Complete(this Tween tween, bool withCallbacks)
        {
            // withCallbacks is ignored, and the tween completes as with Complete(). In DOTween the
            // flag decides, for sequences, whether their inner callbacks fire while the sequence
            // jumps to its end.
            tween?.CompleteTween();
        }

        public static T Pause<T>(this T tween) where T : Tween
        {
            if (tween != null && tween.active)
            {
                tween.isPlaying = false;
            }
            return tween;
        }

        public static T Play<T>(this T tween) where T : Tween
        {
            if (tween != null && tween.active)
            {
                tween.isPlaying = true;
            }
            return tween;
        }

        public static void PlayBackwards(this Tween tween)
        {
            if (tween != null && tween.active)
            {
                tween.isBackwards = true;
                tween.isPlaying = true;
            }
        }

        public static void Restart(this Tween tween, bool includeDelay = true)
        {
            tween?.Rewind(includeDelay, true);
        }

        public static void Rewind(this Tween tween, bool includeDelay = true)
        {
            tween?.Rewind(includeDelay, false);
        }

        public static bool IsActive(this Tween tween)
        {
            return tween != null && tween.active;
        }

        public static bool IsPlaying(this Tween tween)
        {
            return tween != null && tween.active && tween.isPlaying;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween tween)
        {
            // The wait ends at once for a null tween or one that is no longer active; otherwise it
            // ends when the tween is killed or completes. DOTween's one-argument WaitForCompletion
            // returns a YieldInstruction instead, and gives null for a tween that is not active.
            return new WaitUntil(() => tween == null || !tween.active || tween.isComplete);
        }
    }
}
