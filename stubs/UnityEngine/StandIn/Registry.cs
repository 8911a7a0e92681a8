// Stand-in engine state: every live GameObject, ScriptableObject, awake MonoBehaviour and running coroutine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    internal static class Registry
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<ScriptableObject> ScriptableObjects = new List<ScriptableObject>();
        internal static readonly List<MonoBehaviour> PendingStarts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static MonoBehaviour[] ordered = new MonoBehaviour[0];
        static bool changed;
        static int destroyedGameObjects;

        // Destroyed GameObjects are dropped from the list in batches; every query skips them.
        internal static void GameObjectDestroyed()
        {
            if (++destroyedGameObjects > 64 && destroyedGameObjects > GameObjects.Count / 2)
            {
                GameObjects.RemoveAll(gameObject => gameObject.isDestroyed);
                destroyedGameObjects = 0;
            }
        }

        internal static void AddBehaviour(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            PendingStarts.Add(behaviour);
            changed = true;
        }

        internal static void BehaviourRemoved()
        {
            changed = true;
        }

        // Awake MonoBehaviours in DefaultExecutionOrder order (stable), without destroyed ones.
        internal static MonoBehaviour[] OrderedBehaviours()
        {
            if (changed)
            {
                behaviours = behaviours.Where(behaviour => !behaviour.isDestroyed).ToList();
                ordered = behaviours.OrderBy(behaviour => behaviour.messages.Order).ToArray();
                changed = false;
            }
            return ordered;
        }

        // Everything made before a reset counts as destroyed after it, so statics that hold objects read as null.
        internal static void Clear()
        {
            foreach (GameObject gameObject in GameObjects)
            {
                foreach (Component component in gameObject.ComponentList)
                {
                    component.isDestroyed = true;
                }
                gameObject.isDestroyed = true;
            }
            foreach (ScriptableObject scriptableObject in ScriptableObjects)
            {
                scriptableObject.isDestroyed = true;
            }
            GameObjects.Clear();
            ScriptableObjects.Clear();
            PendingStarts.Clear();
            Coroutines.Clear();
            behaviours.Clear();
            ordered = new MonoBehaviour[0];
            changed = false;
            destroyedGameObjects = 0;
        }
    }
}
