// Working replacement for UniTask's async method builders: run the state machine and complete a UniTaskCompletionSource.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public struct AsyncUniTaskMethodBuilder
    {
        UniTaskCompletionSource promise;
        Action moveNext;

        public static AsyncUniTaskMethodBuilder Create()
        {
            // Create allocates a completion source on every call, even for a method that finishes
            // without awaiting; UniTask's builder makes its promise only at the first await and
            // otherwise hands back a completed or faulted task without one.
            return new AsyncUniTaskMethodBuilder { promise = new UniTaskCompletionSource() };
        }

        public UniTask Task => promise.Task;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult()
        {
            promise.TrySetResult();
        }

        public void SetException(Exception exception)
        {
            promise.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(StateMachineBox<TStateMachine>.Continuation(ref moveNext, ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(StateMachineBox<TStateMachine>.Continuation(ref moveNext, ref stateMachine));
        }
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        UniTaskCompletionSource<T> promise;
        Action moveNext;

        public static AsyncUniTaskMethodBuilder<T> Create()
        {
            return new AsyncUniTaskMethodBuilder<T> { promise = new UniTaskCompletionSource<T>() };
        }

        public UniTask<T> Task => promise.Task;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult(T result)
        {
            promise.TrySetResult(result);
        }

        public void SetException(Exception exception)
        {
            promise.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(StateMachineBox<TStateMachine>.Continuation(ref moveNext, ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(StateMachineBox<TStateMachine>.Continuation(ref moveNext, ref stateMachine));
        }
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        Action moveNext;

        public static AsyncUniTaskVoidMethodBuilder Create()
        {
            return default;
        }

        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult()
        {
        }

        // Nobody awaits a UniTaskVoid, so its exception is logged as the engine would; a cancellation is not an error.
        public void SetException(Exception exception)
        {
            if (!(exception is OperationCanceledException))
            {
                Debug.LogException(exception);
            }
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(StateMachineBox<TStateMachine>.Continuation(ref moveNext, ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(StateMachineBox<TStateMachine>.Continuation(ref moveNext, ref stateMachine));
        }
    }

    sealed class StateMachineBox<TStateMachine> where TStateMachine : IAsyncStateMachine
    {
        TStateMachine stateMachine;

        // On the first await the state machine moves to the heap. The builder's moveNext field lives inside the
        // state machine, so it is set before the copy and later awaits reuse the same box.
        internal static Action Continuation(ref Action moveNext, ref TStateMachine stateMachine)
        {
            if (moveNext == null)
            {
                // A fresh box is made for each async call here, while UniTask takes its runner
                // objects from a pool.
                var box = new StateMachineBox<TStateMachine>();
                moveNext = box.MoveNext;
                box.stateMachine = stateMachine;
            }
            return moveNext;
        }

        void MoveNext()
        {
            stateMachine.MoveNext();
        }
    }
}
