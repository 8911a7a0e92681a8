// Stand-in for the physics step: each fixed step the bodies move, then overlapping world bounds of a trigger pair with a Rigidbody send OnTriggerEnter/Stay/Exit, and touching ones of a solid pair with a moving body OnCollisionEnter/Stay/Exit.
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
            internal bool Solid;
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
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.Simulate(Time.fixedDeltaTime);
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
                    bool solid = !a.isTrigger && !b.isTrigger;
                    if ((solid && !Moving(bodyA) && !Moving(bodyB)) || (bodyA == null && bodyB == null) || bodyA == bodyB
                        || Physics.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || Physics.IsIgnoredPair(a, b) || !Touching(a, b, solid))
                    {
                        continue;
                    }
                    (int, int) key = a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
                    now[key] = touching.TryGetValue(key, out Contact known) ? known : new Contact { First = a, Second = b, FirstTargets = Targets(a, bodyA), SecondTargets = Targets(b, bodyB), Solid = solid };
                }
            }
            Dictionary<(int, int), Contact> before = touching;
            touching = now;
            foreach (KeyValuePair<(int, int), Contact> ended in before)
            {
                if (!now.ContainsKey(ended.Key))
                {
                    Send(ended.Value, "Exit");
                }
            }
            foreach (KeyValuePair<(int, int), Contact> current in now)
            {
                Send(current.Value, before.ContainsKey(current.Key) ? "Stay" : "Enter");
            }
            return true;
        }

        // Solid pairs collide only where a body is simulated; they touch within their contact offsets.
        static bool Moving(Rigidbody body) => body != null && !body.isKinematic && body.detectCollisions;

        static bool Touching(Collider a, Collider b, bool solid)
        {
            Bounds first = a.bounds;
            if (solid)
            {
                first.Expand(2f * (a.contactOffset + b.contactOffset));
            }
            // Only the axis-aligned world bounds are compared, so spheres, capsules, meshes and
            // rotated boxes count as touching wherever their boxes overlap, unlike Unity, which
            // tests the actual collider shapes.
            return first.Intersects(b.bounds);
        }

        // The collider's own object, and the Rigidbody's object when the collider sits on a child of it.
        static GameObject[] Targets(Collider collider, Rigidbody body) =>
            body == null || body.gameObject == collider.gameObject ? new[] { collider.gameObject } : new[] { collider.gameObject, body.gameObject };

        static void Send(Contact contact, string phase)
        {
            if (contact.Solid)
            {
                if (!contact.First || !contact.Second)
                {
                    return;
                }
                Deliver(contact.FirstTargets, "OnCollision" + phase, Hit(contact.First, contact.Second));
                Deliver(contact.SecondTargets, "OnCollision" + phase, Hit(contact.Second, contact.First));
                return;
            }
            Deliver(contact.FirstTargets, "OnTrigger" + phase, contact.Second);
            Deliver(contact.SecondTargets, "OnTrigger" + phase, contact.First);
        }

        // What one side of a solid pair is told: the other collider, and one contact on it whose normal points out of it
        // toward this side, along the axis of least overlap of their boxes.
        static Collision Hit(Collider self, Collider other)
        {
            Bounds mine = self.bounds;
            Bounds theirs = other.bounds;
            Physics.Separation(mine, theirs, out Vector3 normal, out float depth);
            Rigidbody selfBody = self.attachedRigidbody;
            Rigidbody otherBody = other.attachedRigidbody;
            Vector3 relativeVelocity = (otherBody != null ? otherBody.velocity : Vector3.zero) - (selfBody != null ? selfBody.velocity : Vector3.zero);
            // Each Collision here carries a single contact point taken from the two boxes, where
            // Unity reports the points of the real contact between the shapes and can give
            // several.
            return new Collision(other, relativeVelocity, Vector3.zero, new ContactPoint(theirs.ClosestPoint(mine.center), normal, self, other, -depth));
        }

        // As Unity does, disabled behaviours receive trigger and collision messages too.
        static void Deliver<T>(GameObject[] targets, string message, T argument)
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
                        MethodInfo method = methods.GetOrAdd((behaviour.GetType(), message), entry => Find(entry, typeof(T)));
                        if (method != null)
                        {
                            Action<T> receive = (Action<T>)Delegate.CreateDelegate(typeof(Action<T>), behaviour, method);
                            Lifecycle.Call(() => receive(argument), behaviour);
                        }
                    }
                }
            }
        }

        static MethodInfo Find((Type type, string name) entry, Type argument)
        {
            for (Type current = entry.type; current != typeof(MonoBehaviour) && current != null; current = current.BaseType)
            {
                // Only a handler whose one parameter is exactly the argument type is found, so a
                // parameterless OnCollisionEnter, OnCollisionStay or OnCollisionExit is never
                // called in this stub, although Unity calls it.
                MethodInfo method = current.GetMethod(entry.name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { argument }, null);
                if (method != null)
                {
                    // A handler that does not return void is dropped, so an OnTrigger or
                    // OnCollision handler written as a coroutine returning IEnumerator gets
                    // nothing in this stub, unlike Unity, which starts it as a coroutine.
                    return method.ReturnType == typeof(void) ? method : null;
                }
            }
            return null;
        }
    }
}
