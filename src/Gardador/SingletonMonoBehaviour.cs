/*
 * Keeps a single static instance for each subclass T; Instance finds it lazily and Awake claims
 * it, and the object persists across scene loads. A later object of the same type destroys its own
 * GameObject in Awake.
 */
using UnityEngine;

namespace Gardador
{
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        // instance
        protected static T instance;

        // instance property
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    // This lazy lookup covers access before Awake has run, and it still yields
                    // null if no such object exists.
                    instance = FindObjectOfType<T>();
                }


                return instance;
            }
        }


        public static bool IsNullInstance => instance == null;

        protected virtual void Awake()
        {
            // check if another Singleton is running
            if (instance != null)
            {
                // The first instance wins, and any later duplicate removes itself.
                if (instance != this as T)
                {
                    Destroy(gameObject);
                    return;
                }
            }

            instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
    }
}
