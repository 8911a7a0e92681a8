// Working replacement for Unity's MonoBehaviour: coroutines on the engine loop; its messages are called by the lifecycle.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal Lifecycle.Messages messages;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine gives null here, where Unity throws a NullReferenceException.
            if (routine == null)
            {
                return null;
            }
            if (isDestroyed || gameObject == null || !gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            Coroutines.Add(coroutine);
            Registry.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            // A null coroutine is ignored here, where Unity throws.
            routine?.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in Coroutines.ToArray())
            {
                if (coroutine.Routine == routine)
                {
                    coroutine.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }
    }
}
