// Working replacement for Unity's ScriptableObject: CreateInstance with Awake and OnEnable, OnDisable and OnDestroy on Destroy.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        /// <summary>
        /// Plain new gives no warning here, unlike Unity.
        /// </summary>
        public ScriptableObject()
        {
            Registry.ScriptableObjects.Add(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            Serialized.FillEmptyCollections(instance);
            Lifecycle.ScriptableObjectCreated(instance);
            return instance;
        }

        internal override void DestroyNow()
        {
            Lifecycle.DestroyScriptableObject(this);
        }
    }
}
