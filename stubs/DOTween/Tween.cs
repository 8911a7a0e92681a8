// Stand-in for DOTween's tweens and sequences: they run on the engine loop (scaled or unscaled time), move their values by the eased progress, honour delays, loops, links and kills, and call back on complete and kill.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    // Only the eases below are computed; Unset means the default ease (OutQuad).
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        Flash,
        InFlash,
        OutFlash,
        InOutFlash
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public abstract class Tween
    {
        public object target;
        public bool isIndependentUpdate;
        public TweenCallback onComplete;
        public TweenCallback onKill;

        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;
        internal float easeOvershootOrAmplitude = 1.70158f;
        internal bool autoKill = true;
        internal bool isSpeedBased;
        internal GameObject link;
        internal bool hasLink;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool isBackwards;
        internal bool isNested;
        internal bool started;
        internal float delayElapsed;
        internal float elapsed;
        // Hooks for the awaiting bridges, kept apart from the callbacks src sets.
        internal Action completedHook;
        internal Action killedHook;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        internal float FullDuration
        {
            get
            {
                if (duration <= 0f)
                {
                    return 0f;
                }
                return loops < 0 ? float.PositiveInfinity : duration * loops;
            }
        }

        internal float NestedDuration
        {
            get
            {
                return delay + FullDuration;
            }
        }

        internal virtual void Startup()
        {
        }

        // Puts the value at the given place inside one loop.
        internal abstract void Apply(int loopIndex, float loopPosition);

        // Puts the value back at the start (rewind and restart).
        internal abstract void ApplyStart();

        internal void Goto(float position)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            float full = FullDuration;
            bool reachedEnd = position >= full;
            position = Mathf.Clamp(position, 0f, full);
            elapsed = position;
            if (reachedEnd)
            {
                Apply(Math.Max(1, loops) - 1, duration);
            }
            else
            {
                int loopIndex = (int)(position / duration);
                Apply(loopIndex, position - loopIndex * duration);
            }
            if (reachedEnd && !isComplete)
            {
                isComplete = true;
                onComplete?.Invoke();
                completedHook?.Invoke();
            }
            else if (!reachedEnd)
            {
                isComplete = false;
            }
        }

        internal void GotoNested(float localPosition)
        {
            float position = localPosition - delay;
            if (position < 0f)
            {
                if (!started)
                {
                    return;
                }
                position = 0f;
            }
            Goto(position);
        }

        internal void Update(float deltaTime)
        {
            if (!active)
            {
                return;
            }
            if ((hasLink && link == null) || (target is UnityEngine.Object targetObject && targetObject == null))
            {
                Kill(false);
                return;
            }
            if (!isPlaying)
            {
                return;
            }
            if (!isBackwards && delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay)
                {
                    return;
                }
                deltaTime = delayElapsed - delay;
                delayElapsed = delay;
            }
            Goto(elapsed + (isBackwards ? -deltaTime : deltaTime));
            if (!active)
            {
                return;
            }
            if (isBackwards && elapsed <= 0f)
            {
                isPlaying = false;
            }
            else if (isComplete && !isBackwards)
            {
                isPlaying = false;
                if (autoKill)
                {
                    Kill(false);
                }
            }
        }

        internal void CompleteTween()
        {
            if (!active || (loops < 0 && duration > 0f))
            {
                return;
            }
            isBackwards = false;
            delayElapsed = delay;
            Goto(FullDuration);
            isPlaying = false;
            if (autoKill && !isNested && isComplete)
            {
                Kill(false);
            }
        }

        internal void Kill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                CompleteTween();
                if (!active)
                {
                    return;
                }
            }
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            OnKilled();
            onKill?.Invoke();
            killedHook?.Invoke();
        }

        internal virtual void OnKilled()
        {
        }

        internal void Rewind(bool includeDelay, bool play)
        {
            if (!active)
            {
                return;
            }
            if (started)
            {
                ApplyStart();
            }
            elapsed = 0f;
            isComplete = false;
            isBackwards = false;
            isPlaying = play;
            delayElapsed = includeDelay ? 0f : delay;
        }
    }

    public abstract class Tweener : Tween
    {
        internal int increments;

        internal abstract void SetFrom();
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> interpolate;
        readonly Func<T, T, float> distance;
        T startValue;
        T endValue;
        bool fromApplied;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> interpolate, Func<T, T, float> distance = null)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.interpolate = interpolate;
            this.distance = distance;
        }

        internal override void Startup()
        {
            if (!fromApplied)
            {
                startValue = getter();
            }
            if (isSpeedBased)
            {
                // The duration given was a speed (units per second).
                duration = duration > 0f && distance != null ? distance(startValue, endValue) / duration : 0f;
            }
        }

        internal override void SetFrom()
        {
            startValue = endValue;
            endValue = getter();
            fromApplied = true;
            setter(startValue);
        }

        internal override void Apply(int loopIndex, float loopPosition)
        {
            float raw = duration > 0f ? loopPosition / duration : 1f;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                raw = 1f - raw;
            }
            int steps = increments + (loopType == LoopType.Incremental ? loopIndex : 0);
            setter(interpolate(startValue, endValue, steps + EaseCurves.Evaluate(easeType, raw, easeOvershootOrAmplitude)));
        }

        internal override void ApplyStart()
        {
            increments = 0;
            setter(startValue);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, float time)> items = new List<(Tween, float)>();
        readonly List<(TweenCallback callback, float time)> callbacks = new List<(TweenCallback, float)>();
        readonly HashSet<int> firedCallbacks = new HashSet<int>();
        float lastInsertTime;
        float timelinePosition;
        int currentLoop;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void Add(Tween tween, float time)
        {
            if (tween == null)
            {
                return;
            }
            TweenManager.Remove(tween);
            tween.isNested = true;
            if (tween.loops < 0)
            {
                tween.loops = 1;
            }
            items.Add((tween, time));
            lastInsertTime = time;
            duration = Math.Max(duration, time + tween.NestedDuration);
        }

        internal void AddInterval(float interval)
        {
            lastInsertTime = duration;
            duration += interval;
        }

        internal void AddCallback(TweenCallback callback, float time)
        {
            callbacks.Add((callback, time));
            duration = Math.Max(duration, time);
        }

        internal float Duration
        {
            get
            {
                return duration;
            }
        }

        internal float LastInsertTime
        {
            get
            {
                return lastInsertTime;
            }
        }

        internal override void Apply(int loopIndex, float loopPosition)
        {
            while (currentLoop < loopIndex)
            {
                // Finish the loop that ended, then begin the next one.
                ApplyTimeline(LoopTime(currentLoop, duration));
                currentLoop++;
                firedCallbacks.Clear();
                if (loopType == LoopType.Incremental)
                {
                    foreach ((Tween tween, float time) in items)
                    {
                        AddIncrement(tween);
                    }
                }
                else if (loopType == LoopType.Restart)
                {
                    ApplyTimeline(0f);
                }
            }
            ApplyTimeline(LoopTime(loopIndex, loopPosition));
        }

        float LoopTime(int loopIndex, float loopPosition)
        {
            if (duration <= 0f)
            {
                return 0f;
            }
            float raw = loopPosition / duration;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                raw = 1f - raw;
            }
            // The ends of the timeline are exact, so nested tweens land on their end values.
            return raw >= 1f ? duration : EaseCurves.Evaluate(easeType, raw, easeOvershootOrAmplitude) * duration;
        }

        static void AddIncrement(Tween tween)
        {
            if (tween is Tweener tweener)
            {
                tweener.increments++;
            }
            else if (tween is Sequence sequence)
            {
                foreach ((Tween child, float time) in sequence.items)
                {
                    AddIncrement(child);
                }
            }
        }

        void ApplyTimeline(float time)
        {
            if (time >= timelinePosition)
            {
                for (int index = 0; index < items.Count; index++)
                {
                    items[index].tween.GotoNested(time - items[index].time);
                }
            }
            else
            {
                for (int index = items.Count - 1; index >= 0; index--)
                {
                    items[index].tween.GotoNested(time - items[index].time);
                }
            }
            timelinePosition = time;
            for (int index = 0; index < callbacks.Count; index++)
            {
                if (callbacks[index].time <= time && firedCallbacks.Add(index))
                {
                    callbacks[index].callback?.Invoke();
                }
            }
        }

        internal override void ApplyStart()
        {
            for (int index = items.Count - 1; index >= 0; index--)
            {
                Tween tween = items[index].tween;
                if (tween.started)
                {
                    tween.Rewind(true, false);
                }
            }
            firedCallbacks.Clear();
            timelinePosition = 0f;
            currentLoop = 0;
        }

        internal override void OnKilled()
        {
            foreach ((Tween tween, float time) in items)
            {
                tween.active = false;
            }
        }
    }

    internal static class EaseCurves
    {
        internal static float Evaluate(Ease ease, float time, float overshoot)
        {
            time = Mathf.Clamp01(time);
            switch (ease)
            {
                case Ease.Linear:
                    return time;
                case Ease.InSine:
                    return 1f - Mathf.Cos(time * Mathf.PI / 2f);
                case Ease.OutSine:
                    return Mathf.Sin(time * Mathf.PI / 2f);
                case Ease.InOutSine:
                    return (1f - Mathf.Cos(time * Mathf.PI)) / 2f;
                case Ease.InQuad:
                    return time * time;
                case Ease.InOutQuad:
                    return time < 0.5f ? 2f * time * time : 1f - Mathf.Pow(2f - 2f * time, 2f) / 2f;
                case Ease.InCubic:
                    return time * time * time;
                case Ease.OutCubic:
                    return 1f - Mathf.Pow(1f - time, 3f);
                case Ease.InOutCubic:
                    return time < 0.5f ? 4f * time * time * time : 1f - Mathf.Pow(2f - 2f * time, 3f) / 2f;
                case Ease.Flash:
                // InFlash, OutFlash and InOutFlash give the same curve as Flash here, and there is
                // no period. In DOTween, these eases in or out across the flashes, and a period
                // shapes them.
                case Ease.InFlash:
                case Ease.OutFlash:
                case Ease.InOutFlash:
                    return Flash(time, overshoot);
                default:
                    return 1f - (1f - time) * (1f - time);
            }
        }

        // The overshoot is the number of flashes: the value runs to the end and back that many half-times, ending at the end when it is odd.
        static float Flash(float time, float overshoot)
        {
            int count = Math.Max(1, Mathf.RoundToInt(overshoot));
            float phase = time * count;
            int step = Mathf.FloorToInt(phase);
            if (step >= count)
            {
                return count % 2 == 1 ? 1f : 0f;
            }
            float fraction = phase - step;
            return step % 2 == 0 ? fraction : 1f - fraction;
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool scheduled;

        static TweenManager()
        {
            EngineLoop.Resetting += () =>
            {
                tweens.Clear();
                scheduled = false;
            };
        }

        internal static IReadOnlyList<Tween> Tweens
        {
            get
            {
                return tweens;
            }
        }

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
            if (!scheduled)
            {
                scheduled = true;
                EngineLoop.Schedule(LoopStage.Update, Step);
            }
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        static bool Step()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                try
                {
                    tween.Update(tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    tween.Kill(false);
                }
            }
            if (tweens.Count == 0)
            {
                scheduled = false;
                return false;
            }
            return true;
        }
    }
}
