// Working replacement for UniTask's IObservable bridge: ToUniTask (first or last value) and awaiting an IObservable (its last value).
using System;
using System.Threading;
using UniRx;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskObservableExtensions
    {
        public static UniTask<T> ToUniTask<T>(this IObservable<T> source, bool useFirstValue = false, CancellationToken cancellationToken = default)
        {
            UniTaskCompletionSource<T> promise = new UniTaskCompletionSource<T>();
            if (cancellationToken.IsCancellationRequested)
            {
                promise.TrySetCanceled(cancellationToken);
                return promise.Task;
            }
            SingleAssignmentDisposable subscription = new SingleAssignmentDisposable();
            CancellationTokenRegistration registration = default;
            bool hasValue = false;
            T latest = default;
            void Finish()
            {
                registration.Dispose();
                subscription.Dispose();
            }
            if (cancellationToken.CanBeCanceled)
            {
                registration = cancellationToken.Register(() =>
                {
                    subscription.Dispose();
                    promise.TrySetCanceled(cancellationToken);
                });
            }
            subscription.Disposable = source.Subscribe(value =>
            {
                if (useFirstValue)
                {
                    Finish();
                    promise.TrySetResult(value);
                    return;
                }
                hasValue = true;
                latest = value;
            }, error =>
            {
                Finish();
                promise.TrySetException(error);
            }, () =>
            {
                Finish();
                if (hasValue)
                {
                    promise.TrySetResult(latest);
                }
                else
                {
                    promise.TrySetException(new InvalidOperationException("Sequence has no elements"));
                }
            });
            return promise.Task;
        }

        public static UniTask<T>.Awaiter GetAwaiter<T>(this IObservable<T> source) => source.ToUniTask().GetAwaiter();
    }
}
