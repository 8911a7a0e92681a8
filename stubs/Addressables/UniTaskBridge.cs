// Stand-in for UniTask's Addressables bridge: awaits an AsyncOperationHandle, throwing its OperationException when the load failed.
using System;
using System.Threading;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Cysharp.Threading.Tasks
{
    public static class AddressablesAsyncExtensions
    {
        public static UniTask<T>.Awaiter GetAwaiter<T>(this AsyncOperationHandle<T> handle)
        {
            return handle.ToUniTask().GetAwaiter();
        }

        public static UniTask<T> WithCancellation<T>(this AsyncOperationHandle<T> handle, CancellationToken cancellationToken)
        {
            return handle.ToUniTask(null, PlayerLoopTiming.Update, cancellationToken);
        }

        /// <summary>
        /// progress and timing are ignored, unlike UniTask, which reports progress each frame at
        /// that timing.
        /// </summary>
        public static UniTask<T> ToUniTask<T>(this AsyncOperationHandle<T> handle, IProgress<float> progress = null, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            UniTaskCompletionSource<T> source = new UniTaskCompletionSource<T>();
            if (cancellationToken.IsCancellationRequested)
            {
                source.TrySetCanceled(cancellationToken);
                return source.Task;
            }
            if (!handle.IsValid())
            {
                source.TrySetException(new Exception("Attempting to use an invalid operation handle"));
                return source.Task;
            }
            CancellationTokenRegistration registration = cancellationToken.Register(() => source.TrySetCanceled(cancellationToken));
            handle.Completed += done =>
            {
                registration.Dispose();
                if (done.Status == AsyncOperationStatus.Failed)
                {
                    source.TrySetException(done.OperationException);
                }
                else
                {
                    source.TrySetResult(done.Result);
                }
            };
            return source.Task;
        }
    }
}
