// Stand-in for Addressables' AsyncOperationHandle: a load that completes on a later frame of the engine loop (or at once on WaitForCompletion); a scene load activates a frame before it completes.
using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    internal sealed class StandInOperation
    {
        Func<object> work;
        Action callbacks;
        TaskCompletionSource<object> completion;

        internal StandInOperation(Func<object> work)
        {
            this.work = work;
        }

        internal static StandInOperation Now(Func<object> work)
        {
            StandInOperation operation = new StandInOperation(work);
            operation.Complete();
            return operation;
        }

        internal static StandInOperation NextFrame(Func<object> work)
        {
            StandInOperation operation = new StandInOperation(work);
            EngineLoop.Schedule(LoopStage.Update, () =>
            {
                operation.Complete();
                return false;
            });
            return operation;
        }

        // The scene is made on the next frame's update, where its objects wake and enable; the load completes on the
        // frame after, once they have had their Start, as Addressables delivers its completions from its own update.
        internal static StandInOperation SceneLoad(Func<object> activate)
        {
            Lazy<object> scene = new Lazy<object>(activate, LazyThreadSafetyMode.None);
            StandInOperation operation = new StandInOperation(() => scene.Value);
            EngineLoop.Schedule(LoopStage.Update, () =>
            {
                if (!scene.IsValueCreated && !operation.IsDone)
                {
                    try
                    {
                        _ = scene.Value;
                        return true;
                    }
                    catch (Exception)
                    {
                    }
                }
                operation.Complete();
                return false;
            });
            return operation;
        }

        internal object Result { get; private set; }
        internal AsyncOperationStatus Status { get; private set; }
        internal Exception OperationException { get; private set; }
        internal bool IsDone { get; private set; }
        internal bool Released { get; set; }

        internal void Complete()
        {
            if (IsDone)
            {
                return;
            }
            try
            {
                Result = work();
                Status = AsyncOperationStatus.Succeeded;
            }
            catch (Exception exception)
            {
                // The exception is only stored, not logged, whereas the real system by default
                // logs a failed operation's exception.
                OperationException = exception;
                Status = AsyncOperationStatus.Failed;
            }
            work = null;
            IsDone = true;
            completion?.TrySetResult(Result);
            Action handlers = callbacks;
            callbacks = null;
            handlers?.Invoke();
        }

        internal void OnCompleted(Action callback)
        {
            if (IsDone)
            {
                callback();
                return;
            }
            callbacks += callback;
        }

        internal Task<T> GetTask<T>()
        {
            if (IsDone)
            {
                return Task.FromResult(Result is T typed ? typed : default);
            }
            completion ??= new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            return completion.Task.ContinueWith(task => task.Result is T typed ? typed : default, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }
    }

    public struct AsyncOperationHandle : IEnumerator, IEquatable<AsyncOperationHandle>
    {
        internal readonly StandInOperation Operation;

        internal AsyncOperationHandle(StandInOperation operation)
        {
            Operation = operation;
        }

        public AsyncOperationStatus Status => Valid().Status;
        public object Result => Valid().Result;
        public bool IsDone => Operation != null && Operation.IsDone;
        /// <summary>
        /// Jumps from 0 to 1 on completion with no progress in between, unlike the real handle.
        /// </summary>
        public float PercentComplete => IsDone ? 1f : 0f;
        public Exception OperationException => Valid().OperationException;
        public Task<object> Task => Valid().GetTask<object>();
        object IEnumerator.Current => null;

        public event Action<AsyncOperationHandle> Completed
        {
            add
            {
                AsyncOperationHandle handle = this;
                Valid().OnCompleted(() => value(handle));
            }
            // Removing a handler does nothing here, so a handler once added still runs, whereas
            // the real event removes it.
            remove
            {
            }
        }

        public bool IsValid()
        {
            return Operation != null && !Operation.Released;
        }

        public object WaitForCompletion()
        {
            Valid().Complete();
            return Operation.Result;
        }

        public AsyncOperationHandle<T> Convert<T>()
        {
            return new AsyncOperationHandle<T>(Operation);
        }

        StandInOperation Valid()
        {
            if (!IsValid())
            {
                throw new Exception("Attempting to use an invalid operation handle");
            }
            return Operation;
        }

        bool IEnumerator.MoveNext()
        {
            return !IsDone;
        }

        void IEnumerator.Reset()
        {
        }

        public bool Equals(AsyncOperationHandle other)
        {
            return Operation == other.Operation;
        }

        public override bool Equals(object other)
        {
            return other is AsyncOperationHandle handle && Equals(handle);
        }

        public override int GetHashCode()
        {
            return Operation?.GetHashCode() ?? 0;
        }
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator, IEquatable<AsyncOperationHandle<TObject>>
    {
        internal readonly StandInOperation Operation;

        internal AsyncOperationHandle(StandInOperation operation)
        {
            Operation = operation;
        }

        internal static AsyncOperationHandle<TObject> StandInCompleted(TObject result)
        {
            return new AsyncOperationHandle<TObject>(StandInOperation.Now(() => result));
        }

        AsyncOperationHandle Untyped => new AsyncOperationHandle(Operation);
        public AsyncOperationStatus Status => Untyped.Status;
        public TObject Result => Untyped.Result is TObject typed ? typed : default;
        public bool IsDone => Untyped.IsDone;
        public float PercentComplete => Untyped.PercentComplete;
        public Exception OperationException => Untyped.OperationException;
        public Task<TObject> Task => IsValid() ? Operation.GetTask<TObject>() : throw new Exception("Attempting to use an invalid operation handle");
        object IEnumerator.Current => null;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                AsyncOperationHandle<TObject> handle = this;
                Untyped.Completed += untyped => value(handle);
            }
            // As on the untyped handle, removal is ignored here.
            remove
            {
            }
        }

        public bool IsValid()
        {
            return Untyped.IsValid();
        }

        public TObject WaitForCompletion()
        {
            Untyped.WaitForCompletion();
            return Result;
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle)
        {
            return handle.Untyped;
        }

        bool IEnumerator.MoveNext()
        {
            return !IsDone;
        }

        void IEnumerator.Reset()
        {
        }

        public bool Equals(AsyncOperationHandle<TObject> other)
        {
            return Operation == other.Operation;
        }

        public override bool Equals(object other)
        {
            return other is AsyncOperationHandle<TObject> handle && Equals(handle);
        }

        public override int GetHashCode()
        {
            return Operation?.GetHashCode() ?? 0;
        }
    }
}
