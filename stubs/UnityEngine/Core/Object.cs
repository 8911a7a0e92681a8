// Working replacement for Unity's Object: names, instance ids, destroyed-is-null, Instantiate (hierarchy copy), Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        static int nextInstanceId;
        /// <summary>
        /// Ids here count up from 1, where Unity gives objects made at runtime negative ids.
        /// </summary>
        int instanceId = ++nextInstanceId;
        string objectName;
        internal bool isDestroyed;

        public string name
        {
            get
            {
                if (this is Component component && !ReferenceEquals(component.gameObject, null))
                {
                    return component.gameObject.name;
                }
                return objectName ?? string.Empty;
            }
            set
            {
                if (this is Component component && !ReferenceEquals(component.gameObject, null))
                {
                    component.gameObject.name = value;
                    return;
                }
                objectName = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        internal Object ShallowClone()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextInstanceId;
            return copy;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override bool Equals(object other)
        {
            if (other is Object otherObject)
            {
                return this == otherObject;
            }
            return other == null && isDestroyed;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsNull(Object target)
        {
            return ReferenceEquals(target, null) || target.isDestroyed;
        }

        public static implicit operator bool(Object target)
        {
            return !IsNull(target);
        }

        public static bool operator ==(Object left, Object right)
        {
            bool leftNull = IsNull(left);
            bool rightNull = IsNull(right);
            if (leftNull || rightNull)
            {
                return leftNull && rightNull;
            }
            return ReferenceEquals(left, right);
        }

        public static bool operator !=(Object left, Object right)
        {
            return !(left == right);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloning.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloning.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Cloning.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloning.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloning.Instantiate(original, parent, true, position, rotation);
        }

        public static Object Instantiate(Object original)
        {
            return Cloning.Instantiate(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloning.Instantiate(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloning.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloning.Instantiate(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloning.Instantiate(original, parent, true, position, rotation);
        }

        public static void Destroy(Object target)
        {
            Destroy(target, 0f);
        }

        public static void Destroy(Object target, float t)
        {
            if (IsNull(target))
            {
                return;
            }
            EngineLoop.QueueDestroy(target, t);
        }

        public static void DestroyImmediate(Object target)
        {
            DestroyImmediate(target, false);
        }

        public static void DestroyImmediate(Object target, bool allowDestroyingAssets)
        {
            if (IsNull(target))
            {
                return;
            }
            // allowDestroyingAssets is ignored here, where Unity refuses to destroy an asset
            // unless it is true.
            target.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            isDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(gameObject))
            {
                return;
            }
            if (gameObject.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            gameObject.MoveToScene(Scenes.DontDestroyOnLoadScene);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T), false);
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            return (T)FindObjectOfType(typeof(T), includeInactive);
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectOfType(type, false);
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            return FindObjectsOfType(type, includeInactive).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T), false).Cast<T>().ToArray();
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return FindObjectsOfType(type, false);
        }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject gameObject in Registry.GameObjects.ToArray())
            {
                if (gameObject.isDestroyed || (!includeInactive && !gameObject.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(gameObject))
                {
                    found.Add(gameObject);
                }
                foreach (Component component in gameObject.ComponentList)
                {
                    if (type.IsInstanceOfType(component))
                    {
                        found.Add(component);
                    }
                }
            }
            foreach (ScriptableObject asset in Registry.ScriptableObjects.ToArray())
            {
                if (!asset.isDestroyed && type.IsInstanceOfType(asset))
                {
                    found.Add(asset);
                }
            }
            return found.ToArray();
        }
    }
}
