// Working replacement for UniRx's triggers (hidden components added on demand whose messages the engine calls) and the lifetime operators.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.StandIn;

namespace UniRx.Triggers
{
    // The subjects and flags of a trigger, kept outside its fields: Instantiate copies every field of a stand-in
    // component, and a copy must not share the original's subscribers.
    internal sealed class TriggerState
    {
        private static readonly ConditionalWeakTable<object, TriggerState> States = new ConditionalWeakTable<object, TriggerState>();
        private readonly Dictionary<string, object> subjects = new Dictionary<string, object>();
        private Action complete;
        public bool IsActivated;
        public bool IsCalledOnDestroy;
        public bool IsMonitored;
        public CompositeDisposable Disposables;

        public static TriggerState Of(object owner) => States.GetValue(owner, _ => new TriggerState());

        public static IObservable<T> AsObservable<T>(object owner, string name)
        {
            TriggerState state = Of(owner);
            if (!state.subjects.TryGetValue(name, out object subject))
            {
                Subject<T> created = new Subject<T>();
                state.subjects[name] = subject = created;
                state.complete += created.OnCompleted;
            }
            return (IObservable<T>)subject;
        }

        public static void Raise<T>(object owner, string name, T value)
        {
            if (States.TryGetValue(owner, out TriggerState state) && state.subjects.TryGetValue(name, out object subject))
            {
                ((Subject<T>)subject).OnNext(value);
            }
        }

        public static void Complete(object owner)
        {
            if (States.TryGetValue(owner, out TriggerState state))
            {
                state.complete?.Invoke();
            }
        }
    }

    [DisallowMultipleComponent]
    public sealed class ObservableDestroyTrigger : MonoBehaviour
    {
        public bool IsActivated => TriggerState.Of(this).IsActivated;
        public bool IsCalledOnDestroy => TriggerState.Of(this).IsCalledOnDestroy;
        private void Awake() => TriggerState.Of(this).IsActivated = true;
        private void OnDestroy() => ForceRaiseOnDestroy();

        public void ForceRaiseOnDestroy()
        {
            TriggerState state = TriggerState.Of(this);
            if (state.IsCalledOnDestroy)
            {
                return;
            }
            state.IsCalledOnDestroy = true;
            state.Disposables?.Dispose();
            TriggerState.Raise(this, "OnDestroy", Unit.Default);
            TriggerState.Complete(this);
        }

        public IObservable<Unit> OnDestroyAsObservable()
        {
            return this == null || IsCalledOnDestroy ? Observable.Return(Unit.Default) : TriggerState.AsObservable<Unit>(this, "OnDestroy");
        }

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            TriggerState state = TriggerState.Of(this);
            if (state.IsCalledOnDestroy)
            {
                disposable.Dispose();
                return;
            }
            (state.Disposables ?? (state.Disposables = new CompositeDisposable())).Add(disposable);
        }

        // The engine calls OnDestroy only on awoken behaviours; while the object has never been active, watch it at the end of each frame.
        internal void MonitorWhileInactive()
        {
            TriggerState state = TriggerState.Of(this);
            if (state.IsActivated || state.IsMonitored || gameObject.activeInHierarchy)
            {
                return;
            }
            state.IsMonitored = true;
            GameObject target = gameObject;
            FrameLoop.Run(LoopStage.EndOfFrame, () =>
            {
                if (state.IsActivated)
                {
                    return false;
                }
                if (target == null)
                {
                    ForceRaiseOnDestroy();
                    return false;
                }
                return true;
            });
        }
    }

    /// <summary>
    /// Only completion on destroy is kept in this stub; UniRx's ObservableTriggerBase also offers
    /// AwakeAsObservable, StartAsObservable and OnDestroyAsObservable.
    /// </summary>
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        protected void OnDestroy() => TriggerState.Complete(this);
        protected IObservable<T> AsObservable<T>(string message) => TriggerState.AsObservable<T>(this, message);
        protected void Raise<T>(string message, T value) => TriggerState.Raise(this, message, value);
    }

    [DisallowMultipleComponent]
    public sealed class ObservableUpdateTrigger : ObservableTriggerBase
    {
        private void Update() => Raise(nameof(Update), Unit.Default);
        public IObservable<Unit> UpdateAsObservable() => AsObservable<Unit>(nameof(Update));
    }

    [DisallowMultipleComponent]
    public sealed class ObservableFixedUpdateTrigger : ObservableTriggerBase
    {
        private void FixedUpdate() => Raise(nameof(FixedUpdate), Unit.Default);
        public IObservable<Unit> FixedUpdateAsObservable() => AsObservable<Unit>(nameof(FixedUpdate));
    }

    [DisallowMultipleComponent]
    public sealed class ObservableLateUpdateTrigger : ObservableTriggerBase
    {
        private void LateUpdate() => Raise(nameof(LateUpdate), Unit.Default);
        public IObservable<Unit> LateUpdateAsObservable() => AsObservable<Unit>(nameof(LateUpdate));
    }

    [DisallowMultipleComponent]
    public sealed class ObservableEnableTrigger : ObservableTriggerBase
    {
        /// <summary>
        /// Only OnDisable is relayed in this stub; UniRx's ObservableEnableTrigger also publishes
        /// OnEnable through OnEnableAsObservable.
        /// </summary>
        private void OnDisable() => Raise(nameof(OnDisable), Unit.Default);
        public IObservable<Unit> OnDisableAsObservable() => AsObservable<Unit>(nameof(OnDisable));
    }

    [DisallowMultipleComponent]
    public sealed class ObservableTriggerTrigger : ObservableTriggerBase
    {
        private void OnTriggerEnter(Collider other) => Raise(nameof(OnTriggerEnter), other);
        private void OnTriggerStay(Collider other) => Raise(nameof(OnTriggerStay), other);
        private void OnTriggerExit(Collider other) => Raise(nameof(OnTriggerExit), other);
        public IObservable<Collider> OnTriggerEnterAsObservable() => AsObservable<Collider>(nameof(OnTriggerEnter));
        public IObservable<Collider> OnTriggerStayAsObservable() => AsObservable<Collider>(nameof(OnTriggerStay));
        public IObservable<Collider> OnTriggerExitAsObservable() => AsObservable<Collider>(nameof(OnTriggerExit));
    }

    public class ObservableStateMachineTrigger : StateMachineBehaviour
    {
        public class OnStateInfo
        {
            public OnStateInfo(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            {
                Animator = animator;
                StateInfo = stateInfo;
                LayerIndex = layerIndex;
            }

            public Animator Animator { get; }
            public AnimatorStateInfo StateInfo { get; }
            public int LayerIndex { get; }
        }

        /// <summary>
        /// Only state enter and exit are relayed in this stub; UniRx's
        /// ObservableStateMachineTrigger also publishes OnStateUpdate, OnStateMove, OnStateIK and
        /// the state machine's own enter and exit.
        /// </summary>
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) => TriggerState.Raise(this, nameof(OnStateEnter), new OnStateInfo(animator, stateInfo, layerIndex));
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) => TriggerState.Raise(this, nameof(OnStateExit), new OnStateInfo(animator, stateInfo, layerIndex));
        public IObservable<OnStateInfo> OnStateEnterAsObservable() => TriggerState.AsObservable<OnStateInfo>(this, nameof(OnStateEnter));
        public IObservable<OnStateInfo> OnStateExitAsObservable() => TriggerState.AsObservable<OnStateInfo>(this, nameof(OnStateExit));
    }

    public static class ObservableTriggerExtensions
    {
        internal static T GetOrAddComponent<T>(GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        internal static ObservableDestroyTrigger DestroyTrigger(GameObject gameObject)
        {
            ObservableDestroyTrigger trigger = GetOrAddComponent<ObservableDestroyTrigger>(gameObject);
            trigger.MonitorWhileInactive();
            return trigger;
        }

        private static IObservable<TResult> On<TTrigger, TResult>(Component component, Func<TTrigger, IObservable<TResult>> select) where TTrigger : Component
        {
            return component == null ? Observable.Empty<TResult>() : select(GetOrAddComponent<TTrigger>(component.gameObject));
        }

        public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject) => gameObject == null ? Observable.Return(Unit.Default) : DestroyTrigger(gameObject).OnDestroyAsObservable();
        public static IObservable<Unit> OnDestroyAsObservable(this Component component) => OnDestroyAsObservable(component == null ? null : component.gameObject);
        public static IObservable<Unit> UpdateAsObservable(this Component component) => On<ObservableUpdateTrigger, Unit>(component, trigger => trigger.UpdateAsObservable());
        public static IObservable<Unit> FixedUpdateAsObservable(this Component component) => On<ObservableFixedUpdateTrigger, Unit>(component, trigger => trigger.FixedUpdateAsObservable());
        public static IObservable<Unit> LateUpdateAsObservable(this Component component) => On<ObservableLateUpdateTrigger, Unit>(component, trigger => trigger.LateUpdateAsObservable());
        public static IObservable<Unit> OnDisableAsObservable(this Component component) => On<ObservableEnableTrigger, Unit>(component, trigger => trigger.OnDisableAsObservable());
        public static IObservable<Unit> OnDisableAsObservable(this GameObject gameObject) => OnDisableAsObservable(gameObject == null ? null : gameObject.transform);
        public static IObservable<Collider> OnTriggerEnterAsObservable(this Component component) => On<ObservableTriggerTrigger, Collider>(component, trigger => trigger.OnTriggerEnterAsObservable());
        public static IObservable<Collider> OnTriggerStayAsObservable(this Component component) => On<ObservableTriggerTrigger, Collider>(component, trigger => trigger.OnTriggerStayAsObservable());
        public static IObservable<Collider> OnTriggerExitAsObservable(this Component component) => On<ObservableTriggerTrigger, Collider>(component, trigger => trigger.OnTriggerExitAsObservable());
    }
}

namespace UniRx
{
    public static class DisposableExtensions
    {
        /// <summary>
        /// This stub accepts only a CompositeDisposable here; UniRx's AddTo takes any
        /// ICollection&lt;IDisposable&gt;.
        /// </summary>
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            ObservableTriggerExtensions.DestroyTrigger(gameObject).AddDisposableOnDestroy(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            return AddTo(disposable, component == null ? null : component.gameObject);
        }
    }

    public static partial class Observable
    {
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) => source.TakeUntil(target.OnDestroyAsObservable());
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, GameObject target) => source.TakeUntil(target.OnDestroyAsObservable());
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target) => source.TakeUntil(target.OnDisableAsObservable());
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, GameObject target) => source.TakeUntil(target.OnDisableAsObservable());
        public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, Component target) => RepeatUntilDestroy(source, target == null ? null : target.gameObject);

        // Subscribes again each time the source completes, until the target goes; a source that completes in the
        // frame it was subscribed is subscribed again on the next frame.
        public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, GameObject target)
        {
            return Create<T>(observer =>
            {
                Sink<T> sink = new Sink<T>(observer);
                sink.Add(target.OnDestroyAsObservable().Subscribe(new Sink<Unit>(_ => sink.OnCompleted(), sink.OnError, () => { })));
                SerialDisposable subscription = new SerialDisposable();
                SerialDisposable retry = new SerialDisposable();
                sink.Add(subscription);
                sink.Add(retry);
                void SubscribeSource()
                {
                    if (sink.IsStopped)
                    {
                        return;
                    }
                    int subscribedFrame = EngineLoop.FrameCount;
                    subscription.Disposable = source.Subscribe(new Sink<T>(sink.OnNext, sink.OnError, () =>
                    {
                        if (target == null)
                        {
                            sink.OnCompleted();
                        }
                        else if (EngineLoop.FrameCount != subscribedFrame)
                        {
                            SubscribeSource();
                        }
                        else
                        {
                            retry.Disposable = FrameLoop.RunFromNextFrame(LoopStage.Update, () =>
                            {
                                SubscribeSource();
                                return false;
                            });
                        }
                    }));
                }
                SubscribeSource();
                return sink;
            });
        }
    }
}
