// Working replacement for UniTask's static waits and combinators, stepped by the engine stand-in's player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Only eight timings exist here, numbered 0 to 7; UniTask's enum also has the Last* timings
    /// (LastInitialization, LastUpdate and so on) between these, so the numeric values differ.
    /// </summary>
    public enum PlayerLoopTiming
    {
        Initialization,
        EarlyUpdate,
        FixedUpdate,
        PreUpdate,
        Update,
        PreLateUpdate,
        PostLateUpdate,
        TimeUpdate
    }

    public enum DelayType
    {
        DeltaTime,
        UnscaledDeltaTime,
        Realtime
    }

    public readonly partial struct UniTask
    {
        public static UniTask CompletedTask => default;

        public static UniTask FromCanceled(CancellationToken cancellationToken = default)
        {
            var source = new UniTaskCompletionSource();
            source.TrySetCanceled(cancellationToken);
            return source.Task;
        }

        public static UniTask FromException(Exception exception)
        {
            var source = new UniTaskCompletionSource();
            source.TrySetException(exception);
            return source.Task;
        }

        /// <summary>
        /// UniTask's parameterless Yield returns a YieldAwaitable rather than a UniTask.
        /// </summary>
        public static UniTask Yield()
        {
            return Yield(PlayerLoopTiming.Update, CancellationToken.None);
        }

        public static UniTask Yield(CancellationToken cancellationToken)
        {
            return Yield(PlayerLoopTiming.Update, cancellationToken);
        }

        /// <summary>
        /// Because Poll skips the frame it starts in, Yield here always resumes in a later frame
        /// (or fixed step), whereas UniTask's Yield can resume later in the same frame when its
        /// stage has not yet run.
        /// </summary>
        public static UniTask Yield(PlayerLoopTiming timing, CancellationToken cancellationToken = default)
        {
            return Poll(timing, cancellationToken, () => true);
        }

        public static UniTask WaitForFixedUpdate(CancellationToken cancellationToken = default)
        {
            return Yield(PlayerLoopTiming.FixedUpdate, cancellationToken);
        }

        /// <summary>
        /// The count is not checked: a negative count, such as -1, gives 1 &gt;= -1 and completes
        /// at the first stepped frame, where UniTask throws ArgumentOutOfRangeException.
        /// </summary>
        public static UniTask DelayFrame(int delayFrameCount, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            int counted = 0;
            return Poll(delayTiming, cancellationToken, () => ++counted >= delayFrameCount);
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);
        }

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return DelayCore(delayTimeSpan, ignoreTimeScale ? DelayType.UnscaledDeltaTime : DelayType.DeltaTime, delayTiming, cancellationToken);
        }

        public static UniTask Delay(int millisecondsDelay, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return DelayCore(TimeSpan.FromMilliseconds(millisecondsDelay), delayType, delayTiming, cancellationToken);
        }

        // Time is the loop's simulated time: scaled for DeltaTime, unscaled otherwise.
        static UniTask DelayCore(TimeSpan delay, DelayType delayType, PlayerLoopTiming timing, CancellationToken cancellationToken)
        {
            // A negative delay is not rejected as in UniTask, which throws
            // ArgumentOutOfRangeException; here target falls below zero and the first stepped
            // frame completes it.
            double target = delay.TotalSeconds - 1e-6;
            double elapsed = 0;
            return Poll(timing, cancellationToken, () =>
            {
                // Realtime also sums Time.unscaledDeltaTime here, while UniTask measures Realtime
                // with a stopwatch on the wall clock; the 1e-6 slack in target is not in UniTask
                // either.
                elapsed += delayType == DelayType.DeltaTime ? Time.deltaTime : Time.unscaledDeltaTime;
                return elapsed >= target;
            });
        }

        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return Poll(timing, cancellationToken, predicate);
        }

        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return Poll(timing, cancellationToken, () => !predicate());
        }

        // MovieCollectionModel names the timing argument playerLoopTiming.
        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming playerLoopTiming)
        {
            return WaitWhile(predicate, playerLoopTiming, CancellationToken.None);
        }

        public static UniTask WhenAll(params UniTask[] tasks)
        {
            return WhenAll((IEnumerable<UniTask>)tasks);
        }

        public static UniTask WhenAll(IEnumerable<UniTask> tasks)
        {
            var list = tasks.ToList();
            if (list.Count == 0)
            {
                return CompletedTask;
            }
            var source = new UniTaskCompletionSource();
            int remaining = list.Count;
            foreach (var task in list)
            {
                Observe(task, error =>
                {
                    if (error != null)
                    {
                        source.TrySetException(error);
                    }
                    else if (Interlocked.Decrement(ref remaining) == 0)
                    {
                        source.TrySetResult();
                    }
                });
            }
            return source.Task;
        }

        public static UniTask<int> WhenAny(params UniTask[] tasks)
        {
            var source = new UniTaskCompletionSource<int>();
            for (int index = 0; index < tasks.Length; index++)
            {
                int winner = index;
                Observe(tasks[index], error =>
                {
                    if (error != null)
                    {
                        source.TrySetException(error);
                    }
                    else
                    {
                        source.TrySetResult(winner);
                    }
                });
            }
            return source.Task;
        }

        public static Action Action(Func<UniTaskVoid> asyncAction)
        {
            return () => asyncAction().Forget();
        }

        public static Action Action(Func<CancellationToken, UniTaskVoid> asyncAction, CancellationToken cancellationToken)
        {
            return () => asyncAction(cancellationToken).Forget();
        }

        // Completes when finished returns true at a step of the timing's loop stage; a cancelled token ends it as cancelled.
        // As UniTask's runners come before the scripts of their stage, the frame (or fixed step) it starts in is not stepped.
        internal static UniTask Poll(PlayerLoopTiming timing, CancellationToken cancellationToken, Func<bool> finished)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return FromCanceled(cancellationToken);
            }
            var source = new UniTaskCompletionSource();
            double startTick = Tick(timing);
            EngineLoop.Schedule(ToStage(timing), () =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    source.TrySetCanceled(cancellationToken);
                    return false;
                }
                if (Tick(timing) == startTick)
                {
                    return true;
                }
                try
                {
                    if (!finished())
                    {
                        return true;
                    }
                }
                catch (Exception exception)
                {
                    source.TrySetException(exception);
                    return false;
                }
                source.TrySetResult();
                return false;
            });
            return source.Task;
        }

        internal static void Observe(UniTask task, Action<Exception> done)
        {
            var awaiter = task.GetAwaiter();
            if (awaiter.IsCompleted)
            {
                Finish();
            }
            else
            {
                awaiter.OnCompleted(Finish);
            }

            void Finish()
            {
                try
                {
                    awaiter.GetResult();
                }
                catch (Exception exception)
                {
                    done(exception);
                    return;
                }
                done(null);
            }
        }

        static double Tick(PlayerLoopTiming timing)
        {
            return timing == PlayerLoopTiming.FixedUpdate ? Time.fixedTime : EngineLoop.FrameCount;
        }

        static LoopStage ToStage(PlayerLoopTiming timing)
        {
            switch (timing)
            {
                case PlayerLoopTiming.Initialization: return LoopStage.Initialization;
                case PlayerLoopTiming.EarlyUpdate: return LoopStage.EarlyUpdate;
                case PlayerLoopTiming.FixedUpdate: return LoopStage.FixedUpdate;
                case PlayerLoopTiming.PreUpdate: return LoopStage.PreUpdate;
                case PlayerLoopTiming.PreLateUpdate: return LoopStage.PreLateUpdate;
                case PlayerLoopTiming.PostLateUpdate: return LoopStage.PostLateUpdate;
                case PlayerLoopTiming.TimeUpdate: return LoopStage.EndOfFrame;
                default: return LoopStage.Update;
            }
        }
    }
}
