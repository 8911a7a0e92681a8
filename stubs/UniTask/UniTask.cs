// Working replacement for UniTask's task types: UniTask, UniTask<T> and UniTaskVoid, awaitable and usable as async return types.
using System;
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        readonly UniTaskPromise promise;

        internal UniTask(UniTaskPromise promise)
        {
            this.promise = promise;
        }

        public Awaiter GetAwaiter()
        {
            return new Awaiter(promise);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTaskPromise promise;

            internal Awaiter(UniTaskPromise promise)
            {
                this.promise = promise;
            }

            public bool IsCompleted => promise == null || promise.IsCompleted;

            public void GetResult()
            {
                promise?.ThrowIfNotSucceeded();
            }

            public void OnCompleted(Action continuation)
            {
                if (promise == null)
                {
                    continuation();
                    return;
                }
                promise.OnCompleted(continuation);
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                OnCompleted(continuation);
            }
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        readonly UniTaskCompletionSource<T> promise;

        internal UniTask(UniTaskCompletionSource<T> promise)
        {
            this.promise = promise;
        }

        public static implicit operator UniTask(UniTask<T> task)
        {
            return new UniTask(task.promise);
        }

        public Awaiter GetAwaiter()
        {
            return new Awaiter(promise);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTaskCompletionSource<T> promise;

            internal Awaiter(UniTaskCompletionSource<T> promise)
            {
                this.promise = promise;
            }

            public bool IsCompleted => new UniTask.Awaiter(promise).IsCompleted;

            public T GetResult()
            {
                return promise == null ? default : promise.GetResult();
            }

            public void OnCompleted(Action continuation)
            {
                new UniTask.Awaiter(promise).OnCompleted(continuation);
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                OnCompleted(continuation);
            }
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget()
        {
        }
    }
}
