// Stand-in engine lifecycle: finds MonoBehaviour and ScriptableObject messages by reflection and calls them as Unity does.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Lifecycle
    {
        internal sealed class Messages
        {
            static readonly ConcurrentDictionary<Type, MethodInfo[]> methodsByType = new ConcurrentDictionary<Type, MethodInfo[]>();
            /// <summary>
            /// Only these twelve message names are looked up; Unity sends many more, such as
            /// OnTriggerEnter or OnValidate.
            /// </summary>
            static readonly string[] names = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "FixedUpdate", "OnDisable", "OnDestroy", "OnApplicationQuit", "OnApplicationPause", "OnApplicationFocus", "OnGUI" };
            internal Action Awake;
            internal Action OnEnable;
            internal Action Start;
            internal Action Update;
            internal Action LateUpdate;
            internal Action FixedUpdate;
            internal Action OnDisable;
            internal Action OnDestroy;
            internal Action OnApplicationQuit;
            internal Action<bool> OnApplicationPause;
            internal Action<bool> OnApplicationFocus;
            internal Action OnGUI;
            internal int Order;

            internal static Messages For(Object target)
            {
                MethodInfo[] methods = methodsByType.GetOrAdd(target.GetType(), Find);
                Messages messages = new Messages
                {
                    Awake = Bind(target, methods[0]),
                    OnEnable = Bind(target, methods[1]),
                    Start = Bind(target, methods[2]),
                    Update = Bind(target, methods[3]),
                    LateUpdate = Bind(target, methods[4]),
                    FixedUpdate = Bind(target, methods[5]),
                    OnDisable = Bind(target, methods[6]),
                    OnDestroy = Bind(target, methods[7]),
                    OnApplicationQuit = Bind(target, methods[8]),
                    OnApplicationPause = BindFlag(target, methods[9]),
                    OnApplicationFocus = BindFlag(target, methods[10]),
                    OnGUI = Bind(target, methods[11])
                };
                messages.Order = OrderOf(target);
                return messages;
            }

            internal static int OrderOf(Object target)
            {
                return ((DefaultExecutionOrder)Attribute.GetCustomAttribute(target.GetType(), typeof(DefaultExecutionOrder), true))?.order ?? 0;
            }

            static MethodInfo[] Find(Type type)
            {
                MethodInfo[] methods = new MethodInfo[names.Length];
                for (int index = 0; index < names.Length; index++)
                {
                    Type[] parameters = index == 9 || index == 10 ? new[] { typeof(bool) } : Type.EmptyTypes;
                    for (Type current = type; current != typeof(MonoBehaviour) && current != typeof(ScriptableObject) && current != typeof(Behaviour) && current != typeof(Object) && methods[index] == null; current = current.BaseType)
                    {
                        methods[index] = current.GetMethod(names[index], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                    }
                }
                return methods;
            }

            static Action Bind(Object target, MethodInfo method)
            {
                if (method == null)
                {
                    return null;
                }
                if (method.ReturnType == typeof(void))
                {
                    return (Action)Delegate.CreateDelegate(typeof(Action), target, method);
                }
                return () =>
                {
                    object result;
                    try
                    {
                        result = method.Invoke(target, null);
                    }
                    catch (TargetInvocationException exception)
                    {
                        throw exception.InnerException ?? exception;
                    }
                    // Any bound message that returns an IEnumerator is started as a coroutine each
                    // time it is called, Update included. Unity allows this only for Start and
                    // some event messages, and rejects a coroutine Update with an error.
                    if (result is IEnumerator routine && target is MonoBehaviour behaviour)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                };
            }

            static Action<bool> BindFlag(Object target, MethodInfo method)
            {
                return method == null || method.ReturnType != typeof(void) ? null : (Action<bool>)Delegate.CreateDelegate(typeof(Action<bool>), target, method);
            }
        }

        internal static void Call(Action message, Object context)
        {
            if (message == null)
            {
                return;
            }
            try
            {
                message();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception, context);
            }
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is Behaviour behaviour && component.gameObject.IsLive)
            {
                Awaken(behaviour);
            }
        }

        static void Awaken(Behaviour behaviour)
        {
            if (behaviour.awoken || behaviour.isDestroyed)
            {
                return;
            }
            behaviour.awoken = true;
            if (behaviour is MonoBehaviour monoBehaviour)
            {
                monoBehaviour.messages = Messages.For(monoBehaviour);
                Registry.AddBehaviour(monoBehaviour);
                Call(monoBehaviour.messages.Awake, monoBehaviour);
            }
            if (behaviour.enabled && !behaviour.isDestroyed && behaviour.gameObject.IsLive)
            {
                Enable(behaviour);
            }
        }

        static void Enable(Behaviour behaviour)
        {
            if (behaviour.enabledState)
            {
                return;
            }
            behaviour.enabledState = true;
            if (behaviour is MonoBehaviour monoBehaviour)
            {
                Call(monoBehaviour.messages.OnEnable, monoBehaviour);
            }
        }

        static void Disable(Behaviour behaviour)
        {
            if (!behaviour.enabledState)
            {
                return;
            }
            behaviour.enabledState = false;
            if (behaviour is MonoBehaviour monoBehaviour)
            {
                Call(monoBehaviour.messages.OnDisable, monoBehaviour);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!behaviour.awoken || behaviour.isDestroyed || !behaviour.gameObject.IsLive)
            {
                return;
            }
            if (behaviour.enabled)
            {
                Enable(behaviour);
            }
            else
            {
                Disable(behaviour);
            }
        }

        // Runs Awake/OnEnable or OnDisable through a hierarchy that just became live (active in a scene) or stopped being live; an
        // object's components wake in DefaultExecutionOrder order (stable).
        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            Visit(root, nowActive, true);
        }

        static void Visit(GameObject gameObject, bool nowActive, bool isRoot)
        {
            if (gameObject.isDestroyed || (!isRoot && !gameObject.activeSelf) || (nowActive && !gameObject.IsLive))
            {
                return;
            }
            foreach (Component component in gameObject.ComponentList.OrderBy(Messages.OrderOf).ToArray())
            {
                if (!(component is Behaviour behaviour) || behaviour.isDestroyed)
                {
                    continue;
                }
                if (nowActive)
                {
                    if (!gameObject.IsLive)
                    {
                        return;
                    }
                    if (!behaviour.awoken)
                    {
                        Awaken(behaviour);
                    }
                    else if (behaviour.enabled)
                    {
                        Enable(behaviour);
                    }
                }
                else
                {
                    Disable(behaviour);
                    (behaviour as MonoBehaviour)?.StopAllCoroutines();
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                Visit(child.gameObject, nowActive, false);
            }
        }

        internal static void DestroyGameObject(GameObject gameObject)
        {
            if (gameObject.isDestroyed)
            {
                return;
            }
            if (gameObject.IsLive)
            {
                Visit(gameObject, false, true);
            }
            // Its own OnDestroy runs first, with its children still there; then the children go.
            foreach (Component component in gameObject.ComponentList.ToArray())
            {
                if (!(component is Transform))
                {
                    DestroyComponent(component);
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                DestroyGameObject(child.gameObject);
            }
            Transform transform = gameObject.transform;
            transform.parentTransform?.children.Remove(transform);
            transform.isDestroyed = true;
            gameObject.isDestroyed = true;
            Registry.GameObjectDestroyed();
        }

        internal static void DestroyComponent(Component component)
        {
            if (component.isDestroyed)
            {
                return;
            }
            if (component is Transform)
            {
                if (!component.gameObject.isDestroyed)
                {
                    Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
                }
                return;
            }
            if (component is Behaviour behaviour)
            {
                Disable(behaviour);
                if (behaviour is MonoBehaviour monoBehaviour)
                {
                    monoBehaviour.StopAllCoroutines();
                    if (monoBehaviour.awoken)
                    {
                        Call(monoBehaviour.messages.OnDestroy, monoBehaviour);
                        Registry.BehaviourRemoved();
                    }
                }
            }
            component.isDestroyed = true;
            component.gameObject.RemoveComponent(component);
        }

        internal static void ScriptableObjectCreated(ScriptableObject asset)
        {
            Messages messages = Messages.For(asset);
            Call(messages.Awake, asset);
            Call(messages.OnEnable, asset);
        }

        internal static void DestroyScriptableObject(ScriptableObject asset)
        {
            if (asset.isDestroyed)
            {
                return;
            }
            Messages messages = Messages.For(asset);
            Call(messages.OnDisable, asset);
            Call(messages.OnDestroy, asset);
            asset.isDestroyed = true;
            Registry.ScriptableObjects.Remove(asset);
        }

        // Calls Start on every awake, enabled behaviour that has not started, including ones created by those Starts.
        internal static void RunPendingStarts()
        {
            for (int pass = 0; pass < 100 && Registry.PendingStarts.Count > 0; pass++)
            {
                MonoBehaviour[] pending = Registry.PendingStarts.ToArray();
                Registry.PendingStarts.Clear();
                bool startedAny = false;
                foreach (MonoBehaviour behaviour in pending)
                {
                    if (behaviour.isDestroyed || behaviour.started)
                    {
                        continue;
                    }
                    if (!behaviour.enabledState)
                    {
                        Registry.PendingStarts.Add(behaviour);
                        continue;
                    }
                    behaviour.started = true;
                    startedAny = true;
                    Call(behaviour.messages.Start, behaviour);
                }
                if (!startedAny)
                {
                    return;
                }
            }
        }

        internal static void Broadcast(Func<Messages, Action> select)
        {
            foreach (MonoBehaviour behaviour in Registry.OrderedBehaviours())
            {
                if (behaviour.enabledState && behaviour.started && !behaviour.isDestroyed)
                {
                    Call(select(behaviour.messages), behaviour);
                }
            }
        }

        internal static void ResumeCoroutines(Coroutine.Wait stage)
        {
            Registry.Coroutines.RemoveAll(coroutine => coroutine.IsDone);
            foreach (Coroutine coroutine in Registry.Coroutines.ToArray())
            {
                if (coroutine.Ready(stage))
                {
                    coroutine.Step();
                }
            }
        }
    }
}
