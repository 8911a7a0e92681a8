// Working replacement for UniRx's Observable: Subscribe overloads, factories and the query operators src chains.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace UniRx
{
    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            this.subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer) ?? Disposable.Empty;
    }

    // An observer that stops at its first terminal call or Dispose, then disposes what it holds; as an operator's
    // subscription it forwards to the downstream observer and holds the upstream subscriptions and scheduled work.
    internal sealed class Sink<T> : IObserver<T>, IDisposable
    {
        private readonly Action<T> onNext;
        private readonly Action<Exception> onError;
        private readonly Action onCompleted;
        private readonly CompositeDisposable resources = new CompositeDisposable();

        public Sink(IObserver<T> downstream) : this(downstream.OnNext, downstream.OnError, downstream.OnCompleted)
        {
        }

        public Sink(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public bool IsStopped { get; private set; }

        public void Add(IDisposable resource) => resources.Add(resource);
        public void Remove(IDisposable resource) => resources.Remove(resource);
        public void OnError(Exception error) => Stop(() => onError(error));
        public void OnCompleted() => Stop(onCompleted);

        public void OnNext(T value)
        {
            if (!IsStopped)
            {
                onNext(value);
            }
        }

        private void Stop(Action end)
        {
            if (IsStopped)
            {
                return;
            }
            IsStopped = true;
            try
            {
                end();
            }
            finally
            {
                resources.Dispose();
            }
        }

        public void Dispose()
        {
            IsStopped = true;
            resources.Dispose();
        }
    }

    public static class ObservableExtensions
    {
        private static readonly Action<Exception> Throw = error => ExceptionDispatchInfo.Capture(error).Throw();
        private static readonly Action Nop = () => { };

        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return source.Subscribe(new Sink<T>(_ => { }, Throw, Nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new Sink<T>(onNext, Throw, Nop));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => source.Subscribe(new Sink<T>(onNext, onError, Nop));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) => source.Subscribe(new Sink<T>(onNext, Throw, onCompleted));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return source.Subscribe(new Sink<T>(onNext, onError, onCompleted));
        }
    }

    public static partial class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => new AnonymousObservable<T>(subscribe);

        public static IObservable<T> Return<T>(T value)
        {
            return Create<T>(observer =>
            {
                observer.OnNext(value);
                observer.OnCompleted();
                return Disposable.Empty;
            });
        }

        public static IObservable<T> Empty<T>()
        {
            return Create<T>(observer =>
            {
                observer.OnCompleted();
                return Disposable.Empty;
            });
        }

        public static IObservable<T> FromEvent<T>(Action<Action<T>> addHandler, Action<Action<T>> removeHandler)
        {
            return Create<T>(observer =>
            {
                Action<T> handler = observer.OnNext;
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });
        }

        // Builds an operator: per subscription, makeObserver gets the sink and returns the observer of the source.
        internal static IObservable<TResult> Operator<TSource, TResult>(IObservable<TSource> source, Func<Sink<TResult>, IObserver<TSource>> makeObserver)
        {
            return Create<TResult>(observer =>
            {
                Sink<TResult> sink = new Sink<TResult>(observer);
                IObserver<TSource> upstream = makeObserver(sink);
                if (!sink.IsStopped)
                {
                    sink.Add(source.Subscribe(upstream));
                }
                return sink;
            });
        }

        internal static IObserver<T> Forward<T, TResult>(Sink<TResult> sink, Action<T> onNext, Action onCompleted = null) => new Sink<T>(onNext, sink.OnError, onCompleted ?? sink.OnCompleted);

        // Runs a user function; an exception goes to the sink's OnError, as UniRx's operators do.
        private static bool TryInvoke<TResult>(Sink<TResult> sink, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception error)
            {
                sink.OnError(error);
                return false;
            }
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Operator<T, T>(source, sink => Forward<T, T>(sink, value =>
            {
                bool pass = false;
                if (TryInvoke(sink, () => pass = predicate(value)) && pass)
                {
                    sink.OnNext(value);
                }
            }));
        }

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return Operator<T, TResult>(source, sink => Forward<T, TResult>(sink, value =>
            {
                TResult result = default;
                if (TryInvoke(sink, () => result = selector(value)))
                {
                    sink.OnNext(result);
                }
            }));
        }

        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) => Operator<T, Unit>(source, sink => Forward<T, Unit>(sink, _ => sink.OnNext(Unit.Default)));
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => Operator<T, T>(source, sink => Forward<T, T>(sink, sink.OnNext));
        public static IObservable<T> First<T>(this IObservable<T> source) => First(source, _ => true);

        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Operator<T, T>(source, sink => Forward<T, T>(sink, value =>
            {
                bool pass = false;
                if (TryInvoke(sink, () => pass = predicate(value)) && pass)
                {
                    sink.OnNext(value);
                    sink.OnCompleted();
                }
            }, () => sink.OnError(new InvalidOperationException("sequence is empty"))));
        }

        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
        {
            // A negative count gives an empty sequence in this stub, unlike UniRx, which throws
            // ArgumentOutOfRangeException and returns an empty sequence only for zero.
            if (count <= 0)
            {
                return Empty<T>();
            }
            return Operator<T, T>(source, sink =>
            {
                int remaining = count;
                return Forward<T, T>(sink, value =>
                {
                    remaining--;
                    sink.OnNext(value);
                    if (remaining == 0)
                    {
                        sink.OnCompleted();
                    }
                });
            });
        }

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
        {
            return Operator<T, T>(source, sink =>
            {
                // A negative count passes every value in this stub, unlike UniRx, which throws
                // ArgumentOutOfRangeException.
                int remaining = count;
                return Forward<T, T>(sink, value =>
                {
                    if (remaining > 0)
                    {
                        remaining--;
                        return;
                    }
                    sink.OnNext(value);
                });
            });
        }

        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Operator<T, T>(source, sink => Forward<T, T>(sink, value =>
            {
                bool pass = false;
                if (!TryInvoke(sink, () => pass = predicate(value)))
                {
                    return;
                }
                if (pass)
                {
                    sink.OnNext(value);
                }
                else
                {
                    sink.OnCompleted();
                }
            }));
        }

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source)
        {
            IEqualityComparer<T> comparer = EqualityComparer<T>.Default;
            return Operator<T, T>(source, sink =>
            {
                bool hasPrevious = false;
                T previous = default;
                return Forward<T, T>(sink, value =>
                {
                    if (hasPrevious && comparer.Equals(previous, value))
                    {
                        return;
                    }
                    hasPrevious = true;
                    previous = value;
                    sink.OnNext(value);
                });
            });
        }

        public static IObservable<Pair<T>> Pairwise<T>(this IObservable<T> source)
        {
            return Operator<T, Pair<T>>(source, sink =>
            {
                bool hasPrevious = false;
                T previous = default;
                return Forward<T, Pair<T>>(sink, value =>
                {
                    if (hasPrevious)
                    {
                        sink.OnNext(new Pair<T>(previous, value));
                    }
                    hasPrevious = true;
                    previous = value;
                });
            });
        }

        public static IObservable<T> SkipLatestValueOnSubscribe<T>(this IReadOnlyReactiveProperty<T> source) => source.HasValue ? source.Skip(1) : source;
        public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source) => new ReadOnlyReactiveProperty<T>(source);

        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
        {
            return Create<T>(observer =>
            {
                Sink<T> sink = new Sink<T>(observer);
                sink.Add(other.Subscribe(new Sink<TOther>(_ => sink.OnCompleted(), sink.OnError, () => { })));
                if (!sink.IsStopped)
                {
                    sink.Add(source.Subscribe(sink));
                }
                return sink;
            });
        }

        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Merge((IEnumerable<IObservable<T>>)sources);

        public static IObservable<T> Merge<T>(this IEnumerable<IObservable<T>> sources) => Values(sources).SelectMany(source => source);

        private static IObservable<T> Values<T>(IEnumerable<T> values)
        {
            return Create<T>(observer =>
            {
                foreach (T value in values)
                {
                    observer.OnNext(value);
                }
                observer.OnCompleted();
                return Disposable.Empty;
            });
        }

        public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector)
        {
            return Create<TResult>(observer =>
            {
                Sink<TResult> sink = new Sink<TResult>(observer);
                int active = 1;
                Action completeOne = () =>
                {
                    if (--active == 0)
                    {
                        sink.OnCompleted();
                    }
                };
                sink.Add(source.Subscribe(new Sink<T>(value =>
                {
                    IObservable<TResult> inner = null;
                    if (!TryInvoke(sink, () => inner = selector(value)))
                    {
                        return;
                    }
                    active++;
                    SingleAssignmentDisposable innerSubscription = new SingleAssignmentDisposable();
                    sink.Add(innerSubscription);
                    innerSubscription.Disposable = inner.Subscribe(new Sink<TResult>(sink.OnNext, sink.OnError, () =>
                    {
                        sink.Remove(innerSubscription);
                        completeOne();
                    }));
                }, sink.OnError, completeOne)));
                return sink;
            });
        }

        // Publish().RefCount(): one upstream subscription shared while anyone listens.
        public static IObservable<T> Share<T>(this IObservable<T> source)
        {
            Subject<T> subject = new Subject<T>();
            IDisposable connection = null;
            int count = 0;
            return Create<T>(observer =>
            {
                IDisposable subscription = subject.Subscribe(observer);
                if (++count == 1)
                {
                    connection = source.Subscribe(subject);
                }
                return Disposable.Create(() =>
                {
                    subscription.Dispose();
                    if (--count == 0)
                    {
                        connection?.Dispose();
                        connection = null;
                    }
                });
            });
        }
    }
}
