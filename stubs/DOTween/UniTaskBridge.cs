// Working replacement for UniTask's DOTween bridge: awaiting a tween ends when it completes or is killed; cancelling kills it and cancels the await.
using System.Threading;
using DG.Tweening;

namespace Cysharp.Threading.Tasks
{
    public static class DOTweenAsyncExtensions
    {
        public static UniTask WithCancellation(this Tween tween, CancellationToken cancellationToken)
        {
            if (!tween.IsActive())
            {
                return UniTask.CompletedTask;
            }
            if (cancellationToken.IsCancellationRequested)
            {
                tween.Kill();
                return UniTask.FromCanceled(cancellationToken);
            }
            var source = new UniTaskCompletionSource();
            CancellationTokenRegistration registration = default;
            void Unhook()
            {
                tween.completedHook -= Finish;
                tween.killedHook -= Finish;
                registration.Dispose();
            }
            void Finish()
            {
                Unhook();
                source.TrySetResult();
            }
            tween.completedHook += Finish;
            tween.killedHook += Finish;
            if (cancellationToken.CanBeCanceled)
            {
                // UniTask's default Kill behaviour ends the await normally after killing. Here the
                // await is cancelled.
                registration = cancellationToken.Register(() =>
                {
                    Unhook();
                    tween.Kill();
                    source.TrySetCanceled(cancellationToken);
                });
            }
            return source.Task;
        }
    }
}
