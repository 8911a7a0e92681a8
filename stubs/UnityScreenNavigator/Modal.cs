// Stand-in for UnityScreenNavigator's modals: the Modal with its lifecycle events by priority, and the ModalContainer that loads, pushes and pops them (no transition animation).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityScreenNavigator.Runtime.Core.Shared;
using UnityScreenNavigator.Runtime.Foundation.AssetLoader;
using UnityScreenNavigator.Runtime.Foundation.Coroutine;

namespace UnityScreenNavigator.Runtime.Core.Modal
{
    public interface IModalLifecycleEvent
    {
        IEnumerator Initialize();

        IEnumerator WillPushEnter();

        void DidPushEnter();

        IEnumerator WillPushExit();

        void DidPushExit();

        IEnumerator WillPopEnter();

        void DidPopEnter();

        IEnumerator WillPopExit();

        void DidPopExit();

        IEnumerator Cleanup();
    }

    public sealed class AnonymousModalLifecycleEvent : IModalLifecycleEvent
    {
        readonly Func<IEnumerator> initialize;
        readonly Func<IEnumerator> onWillPushEnter;
        readonly Action onDidPushEnter;
        readonly Func<IEnumerator> onWillPushExit;
        readonly Action onDidPushExit;
        readonly Func<IEnumerator> onWillPopEnter;
        readonly Action onDidPopEnter;
        readonly Func<IEnumerator> onWillPopExit;
        readonly Action onDidPopExit;
        readonly Func<IEnumerator> onCleanup;

        public AnonymousModalLifecycleEvent(Func<IEnumerator> initialize = null, Func<IEnumerator> onWillPushEnter = null, Action onDidPushEnter = null, Func<IEnumerator> onWillPushExit = null, Action onDidPushExit = null, Func<IEnumerator> onWillPopEnter = null, Action onDidPopEnter = null, Func<IEnumerator> onWillPopExit = null, Action onDidPopExit = null, Func<IEnumerator> onCleanup = null)
        {
            this.initialize = initialize;
            this.onWillPushEnter = onWillPushEnter;
            this.onDidPushEnter = onDidPushEnter;
            this.onWillPushExit = onWillPushExit;
            this.onDidPushExit = onDidPushExit;
            this.onWillPopEnter = onWillPopEnter;
            this.onDidPopEnter = onDidPopEnter;
            this.onWillPopExit = onWillPopExit;
            this.onDidPopExit = onDidPopExit;
            this.onCleanup = onCleanup;
        }

        public IEnumerator Initialize()
        {
            return initialize?.Invoke();
        }

        public IEnumerator WillPushEnter()
        {
            return onWillPushEnter?.Invoke();
        }

        public void DidPushEnter()
        {
            onDidPushEnter?.Invoke();
        }

        public IEnumerator WillPushExit()
        {
            return onWillPushExit?.Invoke();
        }

        public void DidPushExit()
        {
            onDidPushExit?.Invoke();
        }

        public IEnumerator WillPopEnter()
        {
            return onWillPopEnter?.Invoke();
        }

        public void DidPopEnter()
        {
            onDidPopEnter?.Invoke();
        }

        public IEnumerator WillPopExit()
        {
            return onWillPopExit?.Invoke();
        }

        public void DidPopExit()
        {
            onDidPopExit?.Invoke();
        }

        public IEnumerator Cleanup()
        {
            return onCleanup?.Invoke();
        }
    }

    public class Modal : MonoBehaviour, IModalLifecycleEvent, INavigatedScreen
    {
        LifecycleEventList<IModalLifecycleEvent> lifecycleEvents;

        LifecycleEventList<IModalLifecycleEvent> LifecycleEvents
        {
            get
            {
                return lifecycleEvents ??= new LifecycleEventList<IModalLifecycleEvent>(this, Dispatch);
            }
        }

        public virtual IEnumerator Initialize()
        {
            yield break;
        }

        public virtual IEnumerator WillPushEnter()
        {
            yield break;
        }

        public virtual void DidPushEnter()
        {
        }

        public virtual IEnumerator WillPushExit()
        {
            yield break;
        }

        public virtual void DidPushExit()
        {
        }

        public virtual IEnumerator WillPopEnter()
        {
            yield break;
        }

        public virtual void DidPopEnter()
        {
        }

        public virtual IEnumerator WillPopExit()
        {
            yield break;
        }

        public virtual void DidPopExit()
        {
        }

        public virtual IEnumerator Cleanup()
        {
            yield break;
        }

        public void AddLifecycleEvent(IModalLifecycleEvent lifecycleEvent, int priority = 0)
        {
            LifecycleEvents.Add(lifecycleEvent, priority);
        }

        public void RemoveLifecycleEvent(IModalLifecycleEvent lifecycleEvent)
        {
            LifecycleEvents.Remove(lifecycleEvent);
        }

        IEnumerator INavigatedScreen.RunLifecycle(LifecycleStep step)
        {
            return LifecycleEvents.Run(step);
        }

        static IEnumerator Dispatch(IModalLifecycleEvent lifecycleEvent, LifecycleStep step)
        {
            switch (step)
            {
                case LifecycleStep.Initialize:
                    return lifecycleEvent.Initialize();
                case LifecycleStep.WillPushEnter:
                    return lifecycleEvent.WillPushEnter();
                case LifecycleStep.DidPushEnter:
                    lifecycleEvent.DidPushEnter();
                    return null;
                case LifecycleStep.WillPushExit:
                    return lifecycleEvent.WillPushExit();
                case LifecycleStep.DidPushExit:
                    lifecycleEvent.DidPushExit();
                    return null;
                case LifecycleStep.WillPopEnter:
                    return lifecycleEvent.WillPopEnter();
                case LifecycleStep.DidPopEnter:
                    lifecycleEvent.DidPopEnter();
                    return null;
                case LifecycleStep.WillPopExit:
                    return lifecycleEvent.WillPopExit();
                case LifecycleStep.DidPopExit:
                    lifecycleEvent.DidPopExit();
                    return null;
                case LifecycleStep.Cleanup:
                    return lifecycleEvent.Cleanup();
                default:
                    return null;
            }
        }
    }

    public sealed class ModalContainer : MonoBehaviour
    {
        static readonly Dictionary<string, ModalContainer> instances = new Dictionary<string, ModalContainer>();

        [SerializeField] string _name;
        ScreenNavigation<Modal> navigation;

        static ModalContainer()
        {
            EngineLoop.Resetting += instances.Clear;
        }

        ScreenNavigation<Modal> Navigation
        {
            get
            {
                return navigation ??= new ScreenNavigation<Modal>(this, false);
            }
        }

        public string ContainerName { get; private set; }

        public IReadOnlyList<Modal> Modals
        {
            get
            {
                return Navigation.Screens;
            }
        }

        public bool IsInTransition
        {
            get
            {
                return Navigation.IsInTransition;
            }
        }

        public IAssetLoader AssetLoader
        {
            get
            {
                return Navigation.AssetLoader;
            }
            set
            {
                Navigation.AssetLoader = value;
            }
        }

        // The serialized name, or the GameObject's name when none is set.
        void Awake()
        {
            ContainerName = string.IsNullOrWhiteSpace(_name) ? gameObject.name : _name;
            instances[ContainerName] = this;
        }

        void OnDestroy()
        {
            if (ContainerName != null && instances.TryGetValue(ContainerName, out var container) && container == this)
            {
                instances.Remove(ContainerName);
            }
        }

        public static ModalContainer Find(string containerName)
        {
            if (containerName != null && instances.TryGetValue(containerName, out var container) && container != null)
            {
                return container;
            }
            Debug.LogError($"No ModalContainer named \"{containerName}\" exists.");
            return null;
        }

        public AsyncProcessHandle Push(string resourceKey, bool playAnimation = true, Action<Modal> onLoad = null, bool loadAsync = true)
        {
            var handle = new AsyncProcessHandle();
            return Navigation.Start(Navigation.Push(resourceKey, true, onLoad, loadAsync, handle), handle);
        }

        public AsyncProcessHandle Pop(bool playAnimation = true)
        {
            var handle = new AsyncProcessHandle();
            return Navigation.Start(Navigation.Pop(handle), handle);
        }

        public AsyncProcessHandle Preload(string resourceKey, bool loadAsync = true)
        {
            var handle = new AsyncProcessHandle();
            return Navigation.Start(Navigation.Preload(resourceKey, loadAsync, handle), handle);
        }

        public void ReleasePreloaded(string resourceKey)
        {
            Navigation.ReleasePreloaded(resourceKey);
        }
    }
}
