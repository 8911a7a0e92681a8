// Working replacement for UnityEngine.Pool: ObjectPool, IObjectPool, PooledObject and the collection pools.
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    public interface IObjectPool<T> where T : class
    {
        int CountInactive { get; }
        T Get();
        PooledObject<T> Get(out T value);
        void Release(T element);
        void Clear();
    }

    public struct PooledObject<T> : IDisposable where T : class
    {
        readonly T value;
        readonly IObjectPool<T> pool;

        internal PooledObject(T value, IObjectPool<T> pool)
        {
            this.value = value;
            this.pool = pool;
        }

        void IDisposable.Dispose()
        {
            pool.Release(value);
        }
    }

    public class ObjectPool<T> : IObjectPool<T>, IDisposable where T : class
    {
        readonly Stack<T> inactive;
        readonly Func<T> createFunc;
        readonly Action<T> actionOnGet;
        readonly Action<T> actionOnRelease;
        readonly Action<T> actionOnDestroy;
        readonly bool collectionCheck;
        readonly int maxSize;

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null, Action<T> actionOnDestroy = null, bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            if (createFunc == null)
            {
                throw new ArgumentNullException(nameof(createFunc));
            }
            if (maxSize <= 0)
            {
                throw new ArgumentException("Max Size must be greater than 0", nameof(maxSize));
            }
            inactive = new Stack<T>(defaultCapacity);
            this.createFunc = createFunc;
            this.actionOnGet = actionOnGet;
            this.actionOnRelease = actionOnRelease;
            this.actionOnDestroy = actionOnDestroy;
            this.collectionCheck = collectionCheck;
            this.maxSize = maxSize;
        }

        public int CountAll { get; private set; }

        public int CountActive
        {
            get
            {
                return CountAll - CountInactive;
            }
        }

        public int CountInactive
        {
            get
            {
                return inactive.Count;
            }
        }

        public T Get()
        {
            T element;
            if (inactive.Count == 0)
            {
                element = createFunc();
                CountAll++;
            }
            else
            {
                element = inactive.Pop();
            }
            actionOnGet?.Invoke(element);
            return element;
        }

        public PooledObject<T> Get(out T value)
        {
            value = Get();
            return new PooledObject<T>(value, this);
        }

        public void Release(T element)
        {
            if (collectionCheck && inactive.Contains(element))
            {
                throw new InvalidOperationException("Trying to release an object that has already been released to the pool.");
            }
            actionOnRelease?.Invoke(element);
            if (inactive.Count < maxSize)
            {
                inactive.Push(element);
            }
            else
            {
                CountAll--;
                actionOnDestroy?.Invoke(element);
            }
        }

        public void Clear()
        {
            foreach (T element in inactive)
            {
                actionOnDestroy?.Invoke(element);
            }
            inactive.Clear();
            CountAll = 0;
        }

        public void Dispose()
        {
            Clear();
        }
    }

    public class CollectionPool<TCollection, TItem> where TCollection : class, ICollection<TItem>, new()
    {
        static readonly ObjectPool<TCollection> pool = new ObjectPool<TCollection>(() => new TCollection(), null, collection => collection.Clear());

        public static TCollection Get()
        {
            return pool.Get();
        }

        public static PooledObject<TCollection> Get(out TCollection value)
        {
            return pool.Get(out value);
        }

        public static void Release(TCollection toRelease)
        {
            pool.Release(toRelease);
        }
    }

    public class ListPool<T> : CollectionPool<List<T>, T>
    {
    }
}
