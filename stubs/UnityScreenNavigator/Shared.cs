// Stand-in for UnityScreenNavigator's shared parts: the page and modal lifecycle and container bases, eases, transition animation assets, the process handle and the asset loader (Addressables by default, so page prefabs are not found here).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.StandIn;
using UnityScreenNavigator.Runtime.Foundation.AssetLoader;
using UnityScreenNavigator.Runtime.Foundation.Coroutine;

namespace UnityScreenNavigator.Runtime.Core.Shared
{
    /// <summary>
    /// Only the linear, quadratic, cubic and quartic curves exist in this stub; the library's
    /// EaseType also lists further curves, such as sine and bounce ones.
    /// </summary>
    public enum EaseType
    {
        Linear,
        QuadraticEaseIn,
        QuadraticEaseOut,
        QuadraticEaseInOut,
        CubicEaseIn,
        CubicEaseOut,
        CubicEaseInOut,
        QuarticEaseIn,
        QuarticEaseOut,
        QuarticEaseInOut
    }

    public static class Easings
    {
        public static float Interpolate(float p, EaseType function)
        {
            switch (function)
            {
                case EaseType.QuadraticEaseIn:
                    return p * p;
                case EaseType.QuadraticEaseOut:
                    return 1f - Mathf.Pow(1f - p, 2f);
                case EaseType.QuadraticEaseInOut:
                    return p < 0.5f ? 2f * p * p : 1f - Mathf.Pow(2f - 2f * p, 2f) / 2f;
                case EaseType.CubicEaseIn:
                    return p * p * p;
                case EaseType.CubicEaseOut:
                    return 1f - Mathf.Pow(1f - p, 3f);
                case EaseType.CubicEaseInOut:
                    return p < 0.5f ? 4f * p * p * p : 1f - Mathf.Pow(2f - 2f * p, 3f) / 2f;
                case EaseType.QuarticEaseIn:
                    return p * p * p * p;
                case EaseType.QuarticEaseOut:
                    return 1f - Mathf.Pow(1f - p, 4f);
                case EaseType.QuarticEaseInOut:
                    return p < 0.5f ? 8f * p * p * p * p : 1f - Mathf.Pow(2f - 2f * p, 4f) / 2f;
                default:
                    return p;
            }
        }
    }

    public interface ITransitionAnimation
    {
        float Duration { get; }

        void SetPartner(RectTransform partnerRectTransform);

        void Setup(RectTransform rectTransform);

        void SetTime(float time);
    }

    public abstract class TransitionAnimationObject : ScriptableObject, ITransitionAnimation
    {
        protected RectTransform RectTransform { get; private set; }

        protected RectTransform PartnerRectTransform { get; private set; }

        public abstract float Duration { get; }

        public abstract void Setup();

        public abstract void SetTime(float time);

        void ITransitionAnimation.SetPartner(RectTransform partnerRectTransform)
        {
            PartnerRectTransform = partnerRectTransform;
        }

        void ITransitionAnimation.Setup(RectTransform rectTransform)
        {
            RectTransform = rectTransform;
            Setup();
            SetTime(0f);
        }
    }

    public interface IScreenLifecycleEvent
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

    // The lifecycle event of a page or modal made of delegates; a missing delegate does nothing.
    public abstract class AnonymousScreenLifecycleEvent : IScreenLifecycleEvent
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

        private protected AnonymousScreenLifecycleEvent(Func<IEnumerator> initialize, Func<IEnumerator> onWillPushEnter, Action onDidPushEnter, Func<IEnumerator> onWillPushExit, Action onDidPushExit, Func<IEnumerator> onWillPopEnter, Action onDidPopEnter, Func<IEnumerator> onWillPopExit, Action onDidPopExit, Func<IEnumerator> onCleanup)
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

    // A page or modal: its own lifecycle steps, which do nothing until overridden, and the lifecycle events of its kind added to it.
    public abstract class NavigatedScreen<TEvent> : MonoBehaviour, IScreenLifecycleEvent, INavigatedScreen where TEvent : class, IScreenLifecycleEvent
    {
        LifecycleEventList lifecycleEvents;

        LifecycleEventList LifecycleEvents
        {
            get
            {
                return lifecycleEvents ??= new LifecycleEventList(this);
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

        public void AddLifecycleEvent(TEvent lifecycleEvent, int priority = 0)
        {
            LifecycleEvents.Add(lifecycleEvent, priority);
        }

        public void RemoveLifecycleEvent(TEvent lifecycleEvent)
        {
            LifecycleEvents.Remove(lifecycleEvent);
        }

        IEnumerator INavigatedScreen.RunLifecycle(LifecycleStep step)
        {
            return LifecycleEvents.Run(step);
        }
    }

    // A page or modal container, found by its name (the serialized one, or the GameObject's name when none is set).
    public abstract class ScreenContainer<TContainer, TScreen, TEvent> : MonoBehaviour where TContainer : ScreenContainer<TContainer, TScreen, TEvent> where TScreen : NavigatedScreen<TEvent> where TEvent : class, IScreenLifecycleEvent
    {
        static readonly Dictionary<string, TContainer> instances = new Dictionary<string, TContainer>();

        [SerializeField] string _name;
        readonly bool deactivateCovered;
        ScreenNavigation<TScreen> navigation;
        // Held apart from the navigation, so a container on a prefab hands its loader to its copies.
        IAssetLoader assetLoader = new AddressableAssetLoader();

        static ScreenContainer()
        {
            EngineLoop.Resetting += instances.Clear;
        }

        private protected ScreenContainer(bool deactivateCovered)
        {
            this.deactivateCovered = deactivateCovered;
        }

        private protected ScreenNavigation<TScreen> Navigation
        {
            get
            {
                return navigation ??= new ScreenNavigation<TScreen>(this, deactivateCovered) { AssetLoader = assetLoader };
            }
        }

        public string ContainerName { get; private set; }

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
                return assetLoader;
            }
            set
            {
                assetLoader = value;
                if (navigation != null)
                {
                    navigation.AssetLoader = value;
                }
            }
        }

        void Awake()
        {
            ContainerName = string.IsNullOrWhiteSpace(_name) ? gameObject.name : _name;
            instances[ContainerName] = (TContainer)this;
        }

        void OnDestroy()
        {
            if (ContainerName != null && instances.TryGetValue(ContainerName, out var container) && container == this)
            {
                instances.Remove(ContainerName);
            }
        }

        public static TContainer Find(string containerName)
        {
            if (containerName != null && instances.TryGetValue(containerName, out var container) && container != null)
            {
                return container;
            }
            Debug.LogError($"No {typeof(TContainer).Name} named \"{containerName}\" exists.");
            return null;
        }

        /// <summary>
        /// No animation plays on a pop in this stub, whatever playAnimation says; the library's
        /// containers play the pop transitions unless it is false.
        /// </summary>
        public AsyncProcessHandle Pop(bool playAnimation = true)
        {
            var handle = new AsyncProcessHandle();
            return Navigation.Start(Navigation.Pop(handle, playAnimation), handle);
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

    internal enum LifecycleStep
    {
        Initialize,
        WillPushEnter,
        DidPushEnter,
        WillPushExit,
        DidPushExit,
        WillPopEnter,
        DidPopEnter,
        WillPopExit,
        DidPopExit,
        Cleanup
    }

    // The lifecycle events of one page or modal; the screen itself joins at priority 0 when its first step runs, after the events added in Awake; lower priorities run first.
    internal sealed class LifecycleEventList
    {
        readonly List<(IScreenLifecycleEvent lifecycleEvent, int priority)> entries = new List<(IScreenLifecycleEvent, int)>();

        IScreenLifecycleEvent owner;

        internal LifecycleEventList(IScreenLifecycleEvent owner)
        {
            this.owner = owner;
        }

        internal void Add(IScreenLifecycleEvent lifecycleEvent, int priority)
        {
            int index = entries.FindLastIndex(entry => entry.priority <= priority) + 1;
            entries.Insert(index, (lifecycleEvent, priority));
        }

        internal void Remove(IScreenLifecycleEvent lifecycleEvent)
        {
            entries.RemoveAll(entry => entry.lifecycleEvent == lifecycleEvent);
        }

        internal IEnumerator Run(LifecycleStep step)
        {
            if (owner != null)
            {
                Add(owner, 0);
                owner = null;
            }
            foreach ((IScreenLifecycleEvent lifecycleEvent, int priority) in entries.ToArray())
            {
                var routine = Dispatch(lifecycleEvent, step);
                if (routine != null)
                {
                    yield return routine;
                }
            }
        }

        static IEnumerator Dispatch(IScreenLifecycleEvent lifecycleEvent, LifecycleStep step)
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

    internal interface INavigatedScreen
    {
        GameObject gameObject { get; }

        IEnumerator RunLifecycle(LifecycleStep step);
    }

    // The push and pop of a page or modal container, without transition animations (an animated transition takes a frame here, a
    // pop without animation none).
    internal sealed class ScreenNavigation<TScreen> where TScreen : Component, INavigatedScreen
    {
        readonly MonoBehaviour owner;
        readonly bool deactivateCovered;
        readonly Dictionary<string, AssetLoadHandle<GameObject>> preloaded = new Dictionary<string, AssetLoadHandle<GameObject>>();
        readonly Dictionary<TScreen, AssetLoadHandle<GameObject>> loadHandles = new Dictionary<TScreen, AssetLoadHandle<GameObject>>();
        bool isActiveStacked = true;

        internal ScreenNavigation(MonoBehaviour owner, bool deactivateCovered)
        {
            this.owner = owner;
            this.deactivateCovered = deactivateCovered;
        }

        internal List<TScreen> Screens { get; } = new List<TScreen>();

        internal bool IsInTransition { get; private set; }

        internal IAssetLoader AssetLoader { get; set; }

        internal AsyncProcessHandle Start(IEnumerator routine, AsyncProcessHandle handle)
        {
            owner.StartCoroutine(Guard(routine, handle));
            return handle;
        }

        IEnumerator Guard(IEnumerator routine, AsyncProcessHandle handle)
        {
            yield return routine;
            handle.Terminate(null);
        }

        static IEnumerator Fail(AsyncProcessHandle handle, Exception exception)
        {
            Debug.LogError(exception.Message);
            handle.Terminate(exception);
            yield break;
        }

        IEnumerator Load(string resourceKey, bool loadAsync, AssetLoadHandle<GameObject>[] result)
        {
            var loadHandle = loadAsync ? AssetLoader.LoadAsync<GameObject>(resourceKey) : AssetLoader.Load<GameObject>(resourceKey);
            while (!loadHandle.IsDone)
            {
                yield return null;
            }
            result[0] = loadHandle;
        }

        internal IEnumerator Preload(string resourceKey, bool loadAsync, AsyncProcessHandle handle)
        {
            var result = new AssetLoadHandle<GameObject>[1];
            yield return Load(resourceKey, loadAsync, result);
            if (result[0].Status != AssetLoadStatus.Success)
            {
                yield return Fail(handle, new InvalidOperationException($"Cannot preload \"{resourceKey}\": the resource was not found. {result[0].OperationException?.Message}"));
                yield break;
            }
            preloaded[resourceKey] = result[0];
        }

        internal void ReleasePreloaded(string resourceKey)
        {
            if (preloaded.TryGetValue(resourceKey, out var loadHandle))
            {
                preloaded.Remove(resourceKey);
                AssetLoader.Release(loadHandle);
            }
        }

        internal IEnumerator Push(string resourceKey, bool stack, Action<TScreen> onLoad, bool loadAsync, AsyncProcessHandle handle)
        {
            if (IsInTransition)
            {
                yield return Fail(handle, new InvalidOperationException($"Cannot push \"{resourceKey}\": the container {owner.name} is already in transition."));
                yield break;
            }
            IsInTransition = true;
            GameObject prefab;
            AssetLoadHandle<GameObject> loadHandle = null;
            if (preloaded.TryGetValue(resourceKey, out var preloadHandle))
            {
                prefab = preloadHandle.Result;
            }
            else
            {
                var result = new AssetLoadHandle<GameObject>[1];
                yield return Load(resourceKey, loadAsync, result);
                loadHandle = result[0];
                prefab = loadHandle.Status == AssetLoadStatus.Success ? loadHandle.Result : null;
            }
            if (prefab == null)
            {
                IsInTransition = false;
                yield return Fail(handle, new InvalidOperationException($"Cannot push \"{resourceKey}\": the resource was not found. {loadHandle?.OperationException?.Message}"));
                yield break;
            }
            var instance = UnityEngine.Object.Instantiate(prefab, owner.transform, false);
            var enter = instance.GetComponent<TScreen>();
            if (enter == null)
            {
                UnityEngine.Object.Destroy(instance);
                IsInTransition = false;
                yield return Fail(handle, new InvalidOperationException($"Cannot push \"{resourceKey}\": the resource has no {typeof(TScreen).Name} component."));
                yield break;
            }
            if (loadHandle != null)
            {
                loadHandles[enter] = loadHandle;
            }
            onLoad?.Invoke(enter);
            yield return enter.RunLifecycle(LifecycleStep.Initialize);
            var exit = Screens.Count > 0 ? Screens[Screens.Count - 1] : null;
            yield return Both(exit, LifecycleStep.WillPushExit, enter, LifecycleStep.WillPushEnter, true);
            if (exit != null && deactivateCovered)
            {
                exit.gameObject.SetActive(false);
            }
            Screens.Add(enter);
            if (exit != null)
            {
                yield return exit.RunLifecycle(LifecycleStep.DidPushExit);
            }
            yield return enter.RunLifecycle(LifecycleStep.DidPushEnter);
            if (exit != null && !isActiveStacked)
            {
                Screens.Remove(exit);
                yield return Release(exit);
            }
            isActiveStacked = stack;
            IsInTransition = false;
        }

        internal IEnumerator Pop(AsyncProcessHandle handle, bool playAnimation)
        {
            if (IsInTransition)
            {
                yield return Fail(handle, new InvalidOperationException($"Cannot pop: the container {owner.name} is already in transition."));
                yield break;
            }
            if (Screens.Count == 0)
            {
                yield return Fail(handle, new InvalidOperationException($"Cannot pop: the container {owner.name} holds no {typeof(TScreen).Name}."));
                yield break;
            }
            IsInTransition = true;
            var exit = Screens[Screens.Count - 1];
            var enter = Screens.Count > 1 ? Screens[Screens.Count - 2] : null;
            if (enter != null)
            {
                enter.gameObject.SetActive(true);
            }
            yield return Both(exit, LifecycleStep.WillPopExit, enter, LifecycleStep.WillPopEnter, playAnimation);
            Screens.Remove(exit);
            yield return exit.RunLifecycle(LifecycleStep.DidPopExit);
            if (enter != null)
            {
                yield return enter.RunLifecycle(LifecycleStep.DidPopEnter);
            }
            yield return Release(exit);
            isActiveStacked = true;
            IsInTransition = false;
        }

        // The exit and enter steps run side by side, as two coroutines, waited for a frame at least while animated; without
        // animation one that has already ended is not waited for, so a pop whose steps all end at once ends in its call.
        IEnumerator Both(TScreen exit, LifecycleStep exitStep, TScreen enter, LifecycleStep enterStep, bool animated)
        {
            var exitRoutine = exit != null ? owner.StartCoroutine(exit.RunLifecycle(exitStep)) : null;
            var enterRoutine = enter != null ? owner.StartCoroutine(enter.RunLifecycle(enterStep)) : null;
            if (exitRoutine != null && (animated || !exitRoutine.IsDone))
            {
                yield return exitRoutine;
            }
            if (enterRoutine != null && (animated || !enterRoutine.IsDone))
            {
                yield return enterRoutine;
            }
        }

        IEnumerator Release(TScreen screen)
        {
            yield return screen.RunLifecycle(LifecycleStep.Cleanup);
            UnityEngine.Object.Destroy(screen.gameObject);
            if (loadHandles.TryGetValue(screen, out var loadHandle))
            {
                loadHandles.Remove(screen);
                AssetLoader.Release(loadHandle);
            }
        }
    }
}

namespace UnityScreenNavigator.Runtime.Foundation.Coroutine
{
    public sealed class AsyncProcessHandle : CustomYieldInstruction
    {
        public bool IsTerminated { get; private set; }

        public Exception Exception { get; private set; }

        public override bool keepWaiting
        {
            get
            {
                return !IsTerminated;
            }
        }

        internal void Terminate(Exception exception)
        {
            if (IsTerminated)
            {
                return;
            }
            Exception = exception;
            IsTerminated = true;
        }
    }
}

namespace UnityScreenNavigator.Runtime.Foundation.AssetLoader
{
    public enum AssetLoadStatus
    {
        None,
        Success,
        Failed
    }

    public class AssetLoadHandle<T> where T : UnityEngine.Object
    {
        public int Id { get; set; }

        public bool IsDone { get; set; }

        public AssetLoadStatus Status { get; set; }

        public T Result { get; set; }

        public Exception OperationException { get; set; }
    }

    public interface IAssetLoader
    {
        AssetLoadHandle<T> Load<T>(string key) where T : UnityEngine.Object;

        AssetLoadHandle<T> LoadAsync<T>(string key) where T : UnityEngine.Object;

        void Release<T>(AssetLoadHandle<T> handle) where T : UnityEngine.Object;
    }

    public sealed class AddressableAssetLoader : IAssetLoader
    {
        readonly Dictionary<int, AsyncOperationHandle> operations = new Dictionary<int, AsyncOperationHandle>();
        int nextId;

        public AssetLoadHandle<T> Load<T>(string key) where T : UnityEngine.Object
        {
            var operation = Addressables.LoadAssetAsync<T>(key);
            operation.WaitForCompletion();
            var handle = new AssetLoadHandle<T> { Id = ++nextId };
            Finish(handle, operation);
            return handle;
        }

        public AssetLoadHandle<T> LoadAsync<T>(string key) where T : UnityEngine.Object
        {
            var operation = Addressables.LoadAssetAsync<T>(key);
            var handle = new AssetLoadHandle<T> { Id = ++nextId };
            operation.Completed += completed => Finish(handle, completed);
            return handle;
        }

        void Finish<T>(AssetLoadHandle<T> handle, AsyncOperationHandle<T> operation) where T : UnityEngine.Object
        {
            if (handle.IsDone)
            {
                return;
            }
            operations[handle.Id] = operation;
            handle.Status = operation.Status == AsyncOperationStatus.Succeeded ? AssetLoadStatus.Success : AssetLoadStatus.Failed;
            handle.Result = operation.Status == AsyncOperationStatus.Succeeded ? operation.Result : null;
            handle.OperationException = operation.OperationException;
            handle.IsDone = true;
        }

        public void Release<T>(AssetLoadHandle<T> handle) where T : UnityEngine.Object
        {
            if (operations.TryGetValue(handle.Id, out var operation))
            {
                operations.Remove(handle.Id);
                Addressables.Release(operation);
            }
        }
    }
}
