// Stand-in engine main-thread SynchronizationContext: Post queues from any thread, the loop drains it each frame.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine.StandIn
{
    internal sealed class MainThreadContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        internal int MainThreadId = -1;

        public override void Post(SendOrPostCallback callback, object state)
        {
            queue.Enqueue((callback, state));
        }

        public override void Send(SendOrPostCallback callback, object state)
        {
            if (Environment.CurrentManagedThreadId == MainThreadId)
            {
                callback(state);
                return;
            }
            using ManualResetEventSlim done = new ManualResetEventSlim();
            Exception failure = null;
            queue.Enqueue((_ =>
            {
                try
                {
                    callback(state);
                }
                catch (Exception exception)
                {
                    failure = exception;
                }
                finally
                {
                    done.Set();
                }
            }, null));
            done.Wait();
            if (failure != null)
            {
                throw new AggregateException(failure);
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        // Runs the work queued before this call; work queued while draining waits for the next frame.
        internal void Drain()
        {
            int count = queue.Count;
            for (int index = 0; index < count && queue.TryDequeue(out (SendOrPostCallback callback, object state) item); index++)
            {
                try
                {
                    item.callback(item.state);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }

        internal void Clear()
        {
            queue.Clear();
        }
    }
}
