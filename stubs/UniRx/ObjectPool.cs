// Working replacement for UniRx.Toolkit's ObjectPool: rents and returns components, deactivating idle ones, and preloads over frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace UniRx.Toolkit
{
    public abstract class ObjectPool<T> : IDisposable where T : Component
    {
        private Queue<T> pool;
        private bool isDisposed;

        protected int MaxPoolCount => int.MaxValue;
        public int Count => pool == null ? 0 : pool.Count;

        protected abstract T CreateInstance();

        protected virtual void OnBeforeRent(T instance) => instance.gameObject.SetActive(true);
        protected virtual void OnBeforeReturn(T instance) => instance.gameObject.SetActive(false);

        protected virtual void OnClear(T instance)
        {
            if (instance == null)
            {
                return;
            }
            GameObject gameObject = instance.gameObject;
            if (gameObject == null)
            {
                return;
            }
            UnityEngine.Object.Destroy(gameObject);
        }

        public T Rent()
        {
            ThrowIfDisposed();
            T instance = Count > 0 ? pool.Dequeue() : CreateInstance();
            OnBeforeRent(instance);
            return instance;
        }

        public void Return(T instance)
        {
            ThrowIfDisposed();
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            pool = pool ?? new Queue<T>();
            if (pool.Count + 1 == MaxPoolCount)
            {
                throw new InvalidOperationException("Reached Max PoolSize");
            }
            OnBeforeReturn(instance);
            pool.Enqueue(instance);
        }

        public void Clear(bool callOnBeforeRent = false)
        {
            while (Count > 0)
            {
                T instance = pool.Dequeue();
                if (callOnBeforeRent)
                {
                    OnBeforeRent(instance);
                }
                OnClear(instance);
            }
        }

        // Creates up to threshold instances a frame until the pool holds preloadCount, then publishes once and completes.
        public IObservable<Unit> PreloadAsync(int preloadCount, int threshold)
        {
            return Observable.Create<Unit>(observer =>
            {
                Sink<Unit> sink = new Sink<Unit>(observer);
                sink.Add(FrameLoop.Run(LoopStage.Update, () =>
                {
                    if (Count >= preloadCount)
                    {
                        sink.OnNext(Unit.Default);
                        sink.OnCompleted();
                        return false;
                    }
                    int createCount = Math.Min(preloadCount - Count, threshold);
                    for (int index = 0; index < createCount; index++)
                    {
                        try
                        {
                            Return(CreateInstance());
                        }
                        catch (Exception error)
                        {
                            sink.OnError(error);
                            return false;
                        }
                    }
                    return true;
                }));
                return sink;
            });
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException("ObjectPool was already disposed.");
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }
            if (disposing)
            {
                Clear(false);
            }
            isDisposed = true;
        }

        public void Dispose() => Dispose(true);
    }
}
