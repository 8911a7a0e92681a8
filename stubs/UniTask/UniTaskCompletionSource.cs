// Working replacement for UniTask's completion sources: one-shot promises whose awaiters resume on the thread they awaited from.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public abstract class UniTaskPromise
    {
        const int Pending = 0;
        const int Reserved = -1;
        const int Succeeded = 1;
        const int Faulted = 2;
        const int Canceled = 3;

        readonly object gate = new object();
        int state;
        ExceptionDispatchInfo error;
        List<(Action Continuation, SynchronizationContext Context)> continuations;

        internal bool IsCompleted => Volatile.Read(ref state) > 0;

        public bool TrySetException(Exception exception)
        {
            if (!TryReserve())
            {
                return false;
            }
            Complete(exception is OperationCanceledException ? Canceled : Faulted, exception);
            return true;
        }

        public bool TrySetCanceled(CancellationToken cancellationToken = default)
        {
            if (!TryReserve())
            {
                return false;
            }
            Complete(Canceled, new OperationCanceledException(cancellationToken));
            return true;
        }

        protected bool TryReserve()
        {
            return Interlocked.CompareExchange(ref state, Reserved, Pending) == Pending;
        }

        protected void CompleteSucceeded()
        {
            Complete(Succeeded, null);
        }

        void Complete(int finalState, Exception exception)
        {
            if (exception != null)
            {
                error = ExceptionDispatchInfo.Capture(exception);
            }
            List<(Action Continuation, SynchronizationContext Context)> waiting;
            lock (gate)
            {
                Volatile.Write(ref state, finalState);
                waiting = continuations;
                continuations = null;
            }
            if (waiting != null)
            {
                foreach (var (continuation, context) in waiting)
                {
                    Invoke(continuation, context);
                }
            }
        }

        internal void OnCompleted(Action continuation)
        {
            // Capturing the current SynchronizationContext, so that an await resumes on the
            // awaiting thread's context, happens only in this stub: UniTask captures no context
            // and runs a continuation on whatever thread completes the source, leaving the return
            // to the main thread to SwitchToMainThread.
            var context = SynchronizationContext.Current;
            lock (gate)
            {
                if (state <= 0)
                {
                    (continuations ??= new List<(Action, SynchronizationContext)>()).Add((continuation, context));
                    return;
                }
            }
            Invoke(continuation, context);
        }

        internal void ThrowIfNotSucceeded()
        {
            int current = Volatile.Read(ref state);
            if (current <= 0)
            {
                throw new InvalidOperationException("The UniTask has not completed yet.");
            }
            error?.Throw();
        }

        // A continuation that completes off its awaiting thread is posted back to that thread's context (the main loop's).
        static void Invoke(Action continuation, SynchronizationContext context)
        {
            if (context != null && context != SynchronizationContext.Current)
            {
                context.Post(_ => continuation(), null);
                return;
            }
            try
            {
                continuation();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }
    }

    public class UniTaskCompletionSource : UniTaskPromise
    {
        public UniTask Task => new UniTask(this);

        public bool TrySetResult()
        {
            if (!TryReserve())
            {
                return false;
            }
            CompleteSucceeded();
            return true;
        }
    }

    public class UniTaskCompletionSource<T> : UniTaskPromise
    {
        T result;

        public UniTask<T> Task => new UniTask<T>(this);

        public bool TrySetResult(T value)
        {
            if (!TryReserve())
            {
                return false;
            }
            result = value;
            CompleteSucceeded();
            return true;
        }

        internal T GetResult()
        {
            ThrowIfNotSucceeded();
            return result;
        }
    }
}
