// Working replacement for UniTask's task extensions: Forget (logs failures like the engine) and SuppressCancellationThrow.
using System;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        public static void Forget(this UniTask task)
        {
            Observe(task);
        }

        public static void Forget<T>(this UniTask<T> task)
        {
            Observe(task);
        }

        public static async UniTask<bool> SuppressCancellationThrow(this UniTask task)
        {
            try
            {
                await task;
                return false;
            }
            catch (OperationCanceledException)
            {
                return true;
            }
        }

        public static async UniTask<(bool IsCanceled, T Result)> SuppressCancellationThrow<T>(this UniTask<T> task)
        {
            try
            {
                return (false, await task);
            }
            catch (OperationCanceledException)
            {
                return (true, default);
            }
        }

        // The UniTaskVoid builder logs what the task throws, except a cancellation.
        static async UniTaskVoid Observe(UniTask task)
        {
            await task;
        }
    }
}
