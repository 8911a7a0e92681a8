// Stand-in for the physics step's trigger messages: each fixed step, overlapping world bounds of a trigger pair with a Rigidbody send OnTriggerEnter/Stay/Exit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    internal static class TriggerMessages
    {
        sealed class Contact
        {
            internal Collider First, Second;
            internal GameObject[] FirstTargets, SecondTargets;
        }

        static readonly ConcurrentDictionary<(Type, string), MethodInfo> methods = new ConcurrentDictionary<(Type, string), MethodInfo>();
        static Dictionary<(int, int), Contact> touching = new Dictionary<(int, int), Contact>();
        static bool scheduled;

        internal static void Start()
        {
            if (scheduled)
            {
                return;
            }
            scheduled = true;
            EngineLoop.Resetting += () =>
            {
                touching.Clear();
                EngineLoop.Schedule(LoopStage.FixedUpdate, Step);
            };
            EngineLoop.Schedule(LoopStage.FixedUpdate, Step);
        }

        static bool Step()
        {
            if (!Physics.autoSimulation)
            {
                return true;
            }
            Collider[] colliders = Array.FindAll(Object.FindObjectsOfType<Collider>(), collider => collider.enabled);
            Dictionary<(int, int), Contact> now = new Dictionary<(int, int), Contact>();
            for (int first = 0; first < colliders.Length; first++)
            {
                for (int second = first + 1; second < colliders.Length; second++)
                {
                    Collider a = colliders[first];
                    Collider b = colliders[second];
                    Rigidbody bodyA = a.attachedRigidbody;
                    Rigidbody bodyB = b.attachedRigidbody;
                    if ((!a.isTrigger && !b.isTrigger) || (bodyA == null && bodyB == null) || bodyA == bodyB
                        || Physics.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || Physics.IsIgnoredPair(a, b) || !a.bounds.Intersects(b.bounds))
                    {
                        continue;
                    }
                    (int, int) key = a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
                    now[key] = touching.TryGetValue(key, out Contact known) ? known : new Contact { First = a, Second = b, FirstTargets = Targets(a, bodyA), SecondTargets = Targets(b, bodyB) };
                }
            }
            Dictionary<(int, int), Contact> before = touching;
            touching = now;
            foreach (KeyValuePair<(int, int), Contact> ended in before)
            {
                if (!now.ContainsKey(ended.Key))
                {
                    Send(ended.Value, "OnTriggerExit");
                }
            }
            foreach (KeyValuePair<(int, int), Contact> current in now)
            {
                Send(current.Value, before.ContainsKey(current.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            return true;
        }

        // The collider's own object, and the Rigidbody's object when the collider sits on a child of it.
        static GameObject[] Targets(Collider collider, Rigidbody body) =>
            body == null || body.gameObject == collider.gameObject ? new[] { collider.gameObject } : new[] { collider.gameObject, body.gameObject };

        static void Send(Contact contact, string message)
        {
            Deliver(contact.FirstTargets, message, contact.Second);
            Deliver(contact.SecondTargets, message, contact.First);
        }

        // As Unity does, disabled behaviours receive trigger messages too.
        static void Deliver(GameObject[] targets, string message, Collider other)
        {
            foreach (GameObject target in targets)
            {
                if (!target || !target.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in target.ComponentList.ToArray())
                {
                    if (component is MonoBehaviour behaviour && behaviour.awoken && !behaviour.isDestroyed)
                    {
                        MethodInfo method = methods.GetOrAdd((behaviour.GetType(), message), Find);
                        if (method != null)
                        {
                            Action<Collider> receive = (Action<Collider>)Delegate.CreateDelegate(typeof(Action<Collider>), behaviour, method);
                            Lifecycle.Call(() => receive(other), behaviour);
                        }
                    }
                }
            }
        }

        static MethodInfo Find((Type type, string name) entry)
        {
            for (Type current = entry.type; current != typeof(MonoBehaviour) && current != null; current = current.BaseType)
            {
                MethodInfo method = current.GetMethod(entry.name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(Collider) }, null);
                if (method != null)
                {
                    return method.ReturnType == typeof(void) ? method : null;
                }
            }
            return null;
        }
    }
}
