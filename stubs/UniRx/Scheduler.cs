// Working replacement for UniRx's main-thread schedulers, frame and time operators, coroutine bridges and application focus, run on the engine stand-in's loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace UniRx
{
    public enum FrameCountType
    {
        Update,
        FixedUpdate,
        EndOfFrame
    }

    /// <summary>
    /// Only the delayed Schedule is declared in this stub; UniRx's IScheduler also has a Now
    /// property and an immediate Schedule(Action).
    /// </summary>
    public interface IScheduler
    {
        IDisposable Schedule(TimeSpan dueTime, Action action);
    }

    /// <summary>
    /// Only the three main-thread schedulers exist in this stub; UniRx's Scheduler also offers
    /// Immediate, CurrentThread, ThreadPool and MainThreadEndOfFrame.
    /// </summary>
    public static class Scheduler
    {
        public static readonly IScheduler MainThread = new MainThreadScheduler(LoopStage.Update, false);
        public static readonly IScheduler MainThreadIgnoreTimeScale = new MainThreadScheduler(LoopStage.Update, true);
        public static readonly IScheduler MainThreadFixedUpdate = new MainThreadScheduler(LoopStage.FixedUpdate, false);
    }

    // Steps on the engine loop, as UniRx's MainThreadDispatcher runs its coroutines and micro coroutines.
    internal static class FrameLoop
    {
        public static LoopStage StageOf(FrameCountType type)
        {
            return type == FrameCountType.FixedUpdate ? LoopStage.FixedUpdate : type == FrameCountType.EndOfFrame ? LoopStage.EndOfFrame : LoopStage.Update;
        }

        // step runs once per frame at the stage until it returns false or is cancelled (the loop logs an exception and drops the step).
        public static IDisposable Run(LoopStage stage, Func<bool> step)
        {
            BooleanDisposable cancel = new BooleanDisposable();
            EngineLoop.Schedule(stage, () => !cancel.IsDisposed && step() && !cancel.IsDisposed);
            return cancel;
        }

        // Runs action at the step after `steps` steps (the counting of UniRx's micro coroutines, whose first step may fall in this frame).
        public static IDisposable After(LoopStage stage, int steps, Action action)
        {
            int current = 0;
            return Run(stage, () =>
            {
                if (current++ != steps)
                {
                    return true;
                }
                action();
                return false;
            });
        }

        // Like a coroutine that yields once before its loop: the frame in which it was scheduled is skipped.
        public static IDisposable RunFromNextFrame(LoopStage stage, Func<bool> step)
        {
            int scheduledFrame = EngineLoop.FrameCount;
            return Run(stage, () => EngineLoop.FrameCount == scheduledFrame || step());
        }
    }

    internal sealed class MainThreadScheduler : IScheduler
    {
        private readonly LoopStage stage;
        private readonly bool ignoreTimeScale;

        public MainThreadScheduler(LoopStage stage, bool ignoreTimeScale)
        {
            this.stage = stage;
            this.ignoreTimeScale = ignoreTimeScale;
        }

        public IDisposable Schedule(TimeSpan dueTime, Action action) => Every(dueTime, action, false);

        // From the next frame on, counts this scheduler's time; when dueTime has passed, runs action (and with repeat, starts counting again).
        public IDisposable Every(TimeSpan dueTime, Action action, bool repeat)
        {
            float seconds = (float)dueTime.TotalSeconds;
            float elapsed = 0f;
            return FrameLoop.RunFromNextFrame(stage, () =>
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                if (elapsed < seconds)
                {
                    return true;
                }
                elapsed = 0f;
                action();
                return repeat;
            });
        }
    }

    // Hidden MonoBehaviour that runs the coroutines of FromCoroutine and hands on the application's focus, kept across scene loads.
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        /// <summary>
        /// This stub keeps only the coroutine start and the focus stream; UniRx's
        /// MainThreadDispatcher also offers Post, Send and the micro coroutine starters for Update,
        /// FixedUpdate and end of frame.
        /// </summary>
        private static MainThreadDispatcher instance;

        static MainThreadDispatcher()
        {
            EngineLoop.Resetting += () => instance = null;
        }

        public static MainThreadDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject holder = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<MainThreadDispatcher>();
                }
                return instance;
            }
        }

        public static Coroutine SendStartCoroutine(IEnumerator routine) => Instance.StartCoroutine(routine);

        private Subject<bool> onApplicationFocus;

        // The engine sends the focus change to the dispatcher, which hands it on to the subscribers.
        private void OnApplicationFocus(bool focus) => onApplicationFocus?.OnNext(focus);

        public static IObservable<bool> OnApplicationFocusAsObservable() => Instance.onApplicationFocus ??= new Subject<bool>();
    }

    public static partial class Observable
    {
        private static readonly TimeSpan NoPeriod = TimeSpan.MinValue;

        public static IObservable<long> Timer(TimeSpan dueTime) => Timer(dueTime, Scheduler.MainThread);
        public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler) => TimerCore(dueTime, NoPeriod, scheduler);
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) => TimerCore(dueTime, period, Scheduler.MainThread);
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period, IScheduler scheduler) => TimerCore(dueTime, period, scheduler);
        public static IObservable<long> Interval(TimeSpan period) => TimerCore(period, period, Scheduler.MainThread);
        public static IObservable<long> Interval(TimeSpan period, IScheduler scheduler) => TimerCore(period, period, scheduler);

        private static IObservable<long> TimerCore(TimeSpan dueTime, TimeSpan period, IScheduler scheduler)
        {
            if (period == NoPeriod)
            {
                return Once(action => scheduler.Schedule(dueTime, action), 0L);
            }
            return Create<long>(observer =>
            {
                Sink<long> sink = new Sink<long>(observer);
                long count = 0;
                // The periodic forms of Timer and Interval cast the scheduler to this file's
                // MainThreadScheduler, so subscribing with any other IScheduler throws
                // InvalidCastException here; UniRx's Timer accepts any scheduler.
                MainThreadScheduler periodic = (MainThreadScheduler)scheduler;
                SerialDisposable serial = new SerialDisposable();
                sink.Add(serial);
                serial.Disposable = periodic.Schedule(dueTime, () =>
                {
                    sink.OnNext(count++);
                    serial.Disposable = periodic.Every(period, () => sink.OnNext(count++), true);
                });
                return sink;
            });
        }

        // Publishes value once and completes when schedule runs its action.
        private static IObservable<T> Once<T>(Func<Action, IDisposable> schedule, T value)
        {
            return Create<T>(observer =>
            {
                Sink<T> sink = new Sink<T>(observer);
                sink.Add(schedule(() =>
                {
                    sink.OnNext(value);
                    sink.OnCompleted();
                }));
                return sink;
            });
        }

        public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return Once(action => FrameLoop.After(FrameLoop.StageOf(frameCountType), Math.Max(0, dueTimeFrameCount), action), 0L);
        }

        public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update) => Once(action => FrameLoop.After(FrameLoop.StageOf(frameCountType), 1, action), Unit.Default);

        public static IObservable<bool> OnApplicationFocusAsObservable() => MainThreadDispatcher.OnApplicationFocusAsObservable();

        public static IObservable<long> EveryUpdate()
        {
            return Create<long>(observer =>
            {
                Sink<long> sink = new Sink<long>(observer);
                long count = -1;
                sink.Add(FrameLoop.Run(LoopStage.Update, () =>
                {
                    if (count >= 0)
                    {
                        sink.OnNext(count);
                    }
                    count++;
                    return true;
                }));
                return sink;
            });
        }

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Delay(source, dueTime, Scheduler.MainThread);
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime, IScheduler scheduler) => DelayCore(source, action => scheduler.Schedule(dueTime, action));

        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return DelayCore(source, action => FrameLoop.After(FrameLoop.StageOf(frameCountType), frameCount, action));
        }

        // Each value and the completion are passed on after the delay that schedule gives; an error at once.
        private static IObservable<T> DelayCore<T>(IObservable<T> source, Func<Action, IDisposable> schedule)
        {
            return Operator<T, T>(source, sink =>
            {
                void Later(Action action)
                {
                    IDisposable pending = null;
                    pending = schedule(() =>
                    {
                        sink.Remove(pending);
                        action();
                    });
                    sink.Add(pending);
                }
                return Forward<T, T>(sink, value => Later(() => sink.OnNext(value)), () => Later(sink.OnCompleted));
            });
        }

        public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime) => Throttle(source, dueTime, Scheduler.MainThread);

        public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime, IScheduler scheduler)
        {
            return Operator<T, T>(source, sink =>
            {
                SerialDisposable timer = new SerialDisposable();
                sink.Add(timer);
                bool hasValue = false;
                T latest = default;
                long id = 0;
                return Forward<T, T>(sink, value =>
                {
                    hasValue = true;
                    latest = value;
                    long current = ++id;
                    timer.Disposable = scheduler.Schedule(dueTime, () =>
                    {
                        if (hasValue && id == current)
                        {
                            hasValue = false;
                            sink.OnNext(latest);
                        }
                    });
                }, () =>
                {
                    timer.Dispose();
                    if (hasValue)
                    {
                        hasValue = false;
                        sink.OnNext(latest);
                    }
                    sink.OnCompleted();
                });
            });
        }

        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) => ThrottleFirst(source, dueTime, Scheduler.MainThread);

        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime, IScheduler scheduler)
        {
            return Operator<T, T>(source, sink =>
            {
                SerialDisposable timer = new SerialDisposable();
                sink.Add(timer);
                bool open = true;
                return Forward<T, T>(sink, value =>
                {
                    if (!open)
                    {
                        return;
                    }
                    open = false;
                    sink.OnNext(value);
                    timer.Disposable = scheduler.Schedule(dueTime, () => open = true);
                });
            });
        }

        // Publishes the current value on subscribe, then each change seen once per frame; completes when the source
        // (a UnityEngine.Object) is destroyed or (any other object, held weakly) collected.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector, FrameCountType frameCountType = FrameCountType.Update, bool fastDestroyCheck = false)
            where TSource : class
        {
            // fastDestroyCheck is ignored in this stub, so a destroyed UnityEngine.Object is
            // noticed only at the next per-frame check. In UniRx, passing true adds a destroy
            // trigger that completes the stream as soon as the object is destroyed.
            if (source == null)
            {
                return Empty<TProperty>();
            }
            UnityEngine.Object unityObject = source as UnityEngine.Object;
            bool isUnityObject = unityObject is object;
            if (isUnityObject && unityObject == null)
            {
                return Empty<TProperty>();
            }
            WeakReference reference = isUnityObject ? null : new WeakReference(source);
            return ObserveEveryValueChangedCore(unityObject, reference, propertySelector, frameCountType);
        }

        private static IObservable<TProperty> ObserveEveryValueChangedCore<TSource, TProperty>(UnityEngine.Object unityObject, WeakReference reference, Func<TSource, TProperty> propertySelector, FrameCountType frameCountType)
            where TSource : class
        {
            IEqualityComparer<TProperty> comparer = EqualityComparer<TProperty>.Default;
            TSource Target()
            {
                if (reference != null)
                {
                    return (TSource)reference.Target;
                }
                return unityObject == null ? null : (TSource)(object)unityObject;
            }
            return Create<TProperty>(observer =>
            {
                Sink<TProperty> sink = new Sink<TProperty>(observer);
                TSource target = Target();
                if (target == null)
                {
                    sink.OnCompleted();
                    return sink;
                }
                TProperty previous = default;
                if (!TryInvoke(sink, () => previous = propertySelector(target)))
                {
                    return sink;
                }
                target = null;
                sink.OnNext(previous);
                sink.Add(FrameLoop.Run(FrameLoop.StageOf(frameCountType), () =>
                {
                    TSource current = Target();
                    if (current == null)
                    {
                        sink.OnCompleted();
                        return false;
                    }
                    TProperty value = default;
                    if (!TryInvoke(sink, () => value = propertySelector(current)))
                    {
                        return false;
                    }
                    if (!comparer.Equals(value, previous))
                    {
                        previous = value;
                        sink.OnNext(value);
                    }
                    return !sink.IsStopped;
                }));
                return sink;
            });
        }

        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false)
        {
            return FromCoroutineCore<Unit>((sink, cancel) =>
            {
                Action onYield = publishEveryYield ? () => sink.OnNext(Unit.Default) : (Action)null;
                return WrapEnumerator(coroutine(), sink.OnError, () =>
                {
                    sink.OnNext(Unit.Default);
                    sink.OnCompleted();
                }, onYield, cancel);
            });
        }

        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
        {
            return FromCoroutineCore<T>((sink, cancel) => WrapEnumerator(coroutine(sink), sink.OnError, null, null, cancel));
        }

        // The coroutine starts at once on the hidden dispatcher; disposing the subscription stops it at its next step.
        private static IObservable<T> FromCoroutineCore<T>(Func<Sink<T>, BooleanDisposable, IEnumerator> makeRoutine)
        {
            return Create<T>(observer =>
            {
                Sink<T> sink = new Sink<T>(observer);
                BooleanDisposable cancel = new BooleanDisposable();
                sink.Add(cancel);
                MainThreadDispatcher.SendStartCoroutine(makeRoutine(sink, cancel));
                return sink;
            });
        }

        // Yields what the wrapped coroutine yields, so the engine runs its yield instructions and nested routines.
        private static IEnumerator WrapEnumerator(IEnumerator enumerator, Action<Exception> onError, Action onEnd, Action onYield, BooleanDisposable cancel)
        {
            try
            {
                while (!cancel.IsDisposed)
                {
                    bool hasNext;
                    try
                    {
                        hasNext = enumerator.MoveNext();
                    }
                    catch (Exception error)
                    {
                        onError(error);
                        yield break;
                    }
                    if (!hasNext)
                    {
                        if (!cancel.IsDisposed)
                        {
                            onEnd?.Invoke();
                        }
                        yield break;
                    }
                    onYield?.Invoke();
                    yield return enumerator.Current;
                }
            }
            finally
            {
                (enumerator as IDisposable)?.Dispose();
            }
        }
    }
}
