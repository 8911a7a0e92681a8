// Working replacement for UniTask's engine bridges: awaits IEnumerators (run as coroutines on the loop) and AsyncOperations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class UnityAsyncExtensions
    {
        public static UniTask.Awaiter GetAwaiter(this IEnumerator enumerator)
        {
            return enumerator.ToUniTask().GetAwaiter();
        }

        public static UniTask WithCancellation(this IEnumerator enumerator, CancellationToken cancellationToken)
        {
            return enumerator.ToUniTask(PlayerLoopTiming.Update, cancellationToken);
        }

        // Like StartCoroutine, the first step runs at once; later steps run once per frame at the timing's stage.
        public static UniTask ToUniTask(this IEnumerator enumerator, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return UniTask.FromCanceled(cancellationToken);
            }
            var runner = new EnumeratorRunner(enumerator);
            try
            {
                if (runner.Step())
                {
                    return UniTask.CompletedTask;
                }
            }
            catch (Exception exception)
            {
                return UniTask.FromException(exception);
            }
            return UniTask.Poll(timing, cancellationToken, runner.Step);
        }

        public static UniTask.Awaiter GetAwaiter(this AsyncOperation asyncOperation)
        {
            // Awaiting an AsyncOperation here polls isDone at the Update stage and, through Poll,
            // never resumes in the frame it started in; UniTask's awaiter instead hooks the
            // operation's completed event and continues when that fires.
            return asyncOperation.ToUniTask().GetAwaiter();
        }

        public static UniTask WithCancellation(this AsyncOperation asyncOperation, CancellationToken cancellationToken)
        {
            return asyncOperation.ToUniTask(PlayerLoopTiming.Update, cancellationToken);
        }

        public static UniTask ToUniTask(this AsyncOperation asyncOperation, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            // A null operation throws NullReferenceException here on reading isDone; UniTask
            // checks first and throws ArgumentNullException.
            if (asyncOperation.isDone && !cancellationToken.IsCancellationRequested)
            {
                return UniTask.CompletedTask;
            }
            return UniTask.Poll(timing, cancellationToken, () => asyncOperation.isDone);
        }

        sealed class EnumeratorRunner
        {
            readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            Func<bool> waiting;

            public EnumeratorRunner(IEnumerator enumerator)
            {
                stack.Push(enumerator);
            }

            // Returns true once the whole enumerator has run out. Nested enumerators (CustomYieldInstructions too) run
            // in place; AsyncOperation, WaitForSeconds and Coroutine hold it until done; other yields wait a frame.
            public bool Step()
            {
                if (waiting != null)
                {
                    if (!waiting())
                    {
                        return false;
                    }
                    waiting = null;
                }
                while (stack.Count > 0)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    switch (top.Current)
                    {
                        case IEnumerator nested:
                            stack.Push(nested);
                            break;
                        case AsyncOperation asyncOperation:
                            waiting = () => asyncOperation.isDone;
                            return false;
                        case WaitForSeconds waitForSeconds:
                            double elapsed = 0;
                            waiting = () => (elapsed += Time.deltaTime) >= waitForSeconds.Seconds - 1e-6;
                            return false;
                        case Coroutine coroutine:
                            waiting = () => coroutine.IsDone;
                            return false;
                        default:
                            return false;
                    }
                }
                return true;
            }
        }
    }
}
