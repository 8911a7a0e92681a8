// Working replacement for UniRx's core types: Unit, Pair, disposables, Subject, ReactiveProperty and the read-only forms.
using System;
using System.Collections.Generic;

namespace UniRx
{
    [Serializable]
    public readonly struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();

        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
        public override string ToString() => "()";
        public static bool operator ==(Unit left, Unit right) => true;
        public static bool operator !=(Unit left, Unit right) => false;
    }

    public readonly struct Pair<T>
    {
        public Pair(T previous, T current)
        {
            Previous = previous;
            Current = current;
        }

        public T Previous { get; }
        public T Current { get; }

        public override string ToString() => "(" + Previous + ", " + Current + ")";
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = new AnonymousDisposable(null);

        public static IDisposable Create(Action disposeAction) => new AnonymousDisposable(disposeAction);

        private sealed class AnonymousDisposable : IDisposable
        {
            private Action disposeAction;

            public AnonymousDisposable(Action disposeAction)
            {
                this.disposeAction = disposeAction;
            }

            public void Dispose()
            {
                Action action = disposeAction;
                disposeAction = null;
                action?.Invoke();
            }
        }
    }

    public sealed class CompositeDisposable : IDisposable
    {
        /// <summary>
        /// The list is used with no lock here, unlike UniRx, whose CompositeDisposable guards it
        /// with a lock so it can be shared across threads.
        /// </summary>
        private readonly List<IDisposable> disposables = new List<IDisposable>();

        public CompositeDisposable()
        {
        }

        public CompositeDisposable(params IDisposable[] items)
        {
            foreach (IDisposable item in items)
            {
                Add(item);
            }
        }

        public bool IsDisposed { get; private set; }

        public int Count => disposables.Count;

        public void Add(IDisposable item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (IsDisposed)
            {
                item.Dispose();
                return;
            }
            disposables.Add(item);
        }

        public bool Remove(IDisposable item)
        {
            // A null item just gives false in this stub, unlike UniRx, which throws
            // ArgumentNullException.
            if (item == null || !disposables.Remove(item))
            {
                return false;
            }
            item.Dispose();
            return true;
        }

        public void Clear()
        {
            IDisposable[] items = disposables.ToArray();
            disposables.Clear();
            foreach (IDisposable item in items)
            {
                item.Dispose();
            }
        }

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            Clear();
        }
    }

    public sealed class SingleAssignmentDisposable : IDisposable
    {
        private IDisposable current;

        public bool IsDisposed { get; private set; }

        public IDisposable Disposable
        {
            get => current;
            set
            {
                if (current != null)
                {
                    throw new InvalidOperationException("Disposable is already set");
                }
                current = value;
                if (IsDisposed)
                {
                    value?.Dispose();
                }
            }
        }

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            current?.Dispose();
        }
    }

    // Holds one disposable at a time; setting a new one disposes the old one.
    internal sealed class SerialDisposable : IDisposable
    {
        private IDisposable current;
        private bool isDisposed;

        public IDisposable Disposable
        {
            set
            {
                IDisposable old = current;
                current = value;
                old?.Dispose();
                if (isDisposed)
                {
                    value?.Dispose();
                }
            }
        }

        public void Dispose()
        {
            isDisposed = true;
            Disposable = null;
        }
    }

    internal sealed class BooleanDisposable : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public void Dispose() => IsDisposed = true;
    }

    // Observers held as an array replaced on each change, so a notification walks a stable snapshot.
    internal sealed class ObserverList<T>
    {
        private IObserver<T>[] observers = Array.Empty<IObserver<T>>();

        public int Count => observers.Length;

        public IDisposable Add(IObserver<T> observer)
        {
            IObserver<T>[] next = new IObserver<T>[observers.Length + 1];
            observers.CopyTo(next, 0);
            next[observers.Length] = observer;
            observers = next;
            return Disposable.Create(() => Remove(observer));
        }

        private void Remove(IObserver<T> observer)
        {
            int index = Array.IndexOf(observers, observer);
            if (index >= 0)
            {
                List<IObserver<T>> next = new List<IObserver<T>>(observers);
                next.RemoveAt(index);
                observers = next.ToArray();
            }
        }

        public void Next(T value)
        {
            foreach (IObserver<T> observer in observers)
            {
                observer.OnNext(value);
            }
        }

        // Calls end on every observer and forgets them all.
        public void End(Action<IObserver<T>> end)
        {
            IObserver<T>[] all = observers;
            observers = Array.Empty<IObserver<T>>();
            foreach (IObserver<T> observer in all)
            {
                end?.Invoke(observer);
            }
        }
    }

    public sealed class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        private readonly ObserverList<T> observers = new ObserverList<T>();
        private Action<IObserver<T>> terminal;
        private bool isDisposed;

        public bool HasObservers => terminal == null && !isDisposed && observers.Count > 0;

        public void OnNext(T value)
        {
            ThrowIfDisposed();
            if (terminal == null)
            {
                observers.Next(value);
            }
        }

        /// <summary>
        /// A null error is passed on to the observers in this stub, unlike UniRx, which throws
        /// ArgumentNullException.
        /// </summary>
        public void OnError(Exception error) => Stop(observer => observer.OnError(error));
        public void OnCompleted() => Stop(observer => observer.OnCompleted());

        private void Stop(Action<IObserver<T>> end)
        {
            ThrowIfDisposed();
            if (terminal == null)
            {
                terminal = end;
                observers.End(end);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            // A null observer is accepted in this stub and fails only at the next notification,
            // unlike UniRx, which throws ArgumentNullException here.
            ThrowIfDisposed();
            if (terminal == null)
            {
                return observers.Add(observer);
            }
            terminal(observer);
            return Disposable.Empty;
        }

        public void Dispose()
        {
            isDisposed = true;
            observers.End(null);
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException("Subject");
            }
        }
    }

    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
        bool HasValue { get; }
    }

    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
        new T Value { get; set; }
    }

    [Serializable]
    public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
    {
        private readonly ObserverList<T> observers = new ObserverList<T>();
        private T value;
        private bool isDisposed;

        public ReactiveProperty() : this(default(T))
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get => value;
            set
            {
                if (!EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    SetValueAndForceNotify(value);
                }
            }
        }

        public bool HasValue => true;

        public void SetValueAndForceNotify(T value)
        {
            this.value = value;
            if (!isDisposed)
            {
                observers.Next(value);
            }
        }

        // Publishes the current value at once, then each change.
        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (isDisposed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            IDisposable subscription = observers.Add(observer);
            observer.OnNext(value);
            return subscription;
        }

        public void Dispose()
        {
            if (!isDisposed)
            {
                isDisposed = true;
                observers.End(observer => observer.OnCompleted());
            }
        }

        public override string ToString() => value == null ? "(null)" : value.ToString();
    }

    // Follows a source, keeping its latest value; publishes that value on subscribe and each distinct change.
    public class ReadOnlyReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
    {
        private readonly ObserverList<T> observers = new ObserverList<T>();
        private readonly IDisposable sourceSubscription;
        private Action<IObserver<T>> terminal;

        public ReadOnlyReactiveProperty(IObservable<T> source)
        {
            sourceSubscription = source.Subscribe(new Sink<T>(OnSourceNext, error => Stop(observer => observer.OnError(error)), () => Stop(observer => observer.OnCompleted())));
        }

        public T Value { get; private set; }
        public bool HasValue { get; private set; }

        private void OnSourceNext(T value)
        {
            if (!HasValue || !EqualityComparer<T>.Default.Equals(Value, value))
            {
                HasValue = true;
                Value = value;
                observers.Next(value);
            }
        }

        private void Stop(Action<IObserver<T>> end)
        {
            if (terminal == null)
            {
                terminal = end;
                observers.End(end);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (HasValue)
            {
                observer.OnNext(Value);
            }
            if (terminal == null)
            {
                return observers.Add(observer);
            }
            terminal(observer);
            return Disposable.Empty;
        }

        public void Dispose()
        {
            sourceSubscription?.Dispose();
            Stop(observer => observer.OnCompleted());
        }

        public override string ToString() => Value == null ? "(null)" : Value.ToString();
    }
}
