// Working replacement for Unity's GameObject: components, activation with lifecycle calls, tags, layers, scenes, lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();
        internal Scenes.SceneData sceneData;
        internal bool isAsset;
        bool active = true;
        string tagName = "Untagged";
        Transform transformComponent;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneData = Scenes.SceneForNewObject();
            Registry.GameObjects.Add(this);
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            if (!asset)
            {
                Registry.GameObjects.Add(this);
            }
        }

        public Transform transform
        {
            get
            {
                return transformComponent;
            }
        }

        public GameObject gameObject
        {
            get
            {
                return this;
            }
        }

        public bool activeSelf
        {
            get
            {
                return active;
            }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transformComponent?.parent;
                return active && !isDestroyed && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        // Active in a scene: prefab assets made by StandIn.Prefabs are never live, so their behaviours do not run.
        internal bool IsLive
        {
            get
            {
                return activeInHierarchy && !transformComponent.root.gameObject.isAsset;
            }
        }

        public string tag
        {
            get
            {
                return tagName;
            }
            set
            {
                // Any non-empty string is stored, and null or empty becomes "Untagged"; Unity
                // instead reports an error for a tag that is not defined in the project.
                tagName = string.IsNullOrEmpty(value) ? "Untagged" : value;
            }
        }

        /// <summary>
        /// Any int is accepted here; Unity only allows layers 0 to 31 and logs an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }

        public Scene scene
        {
            get
            {
                Transform root = transformComponent.root;
                Scenes.SceneData data = root.gameObject.sceneData;
                return data == null ? default : new Scene(data.handle);
            }
        }

        public bool CompareTag(string tag)
        {
            // This is a plain string comparison, so an undefined tag simply gives false; Unity
            // reports an error for a tag that is not defined.
            return tagName == tag;
        }

        internal void Attach(Component component)
        {
            component.AttachTo(this);
            if (component is Transform transform)
            {
                transformComponent = transform;
                if (ComponentList.Count > 0 && ComponentList[0] is Transform)
                {
                    ComponentList[0] = transform;
                    return;
                }
                ComponentList.Insert(0, transform);
                return;
            }
            ComponentList.Add(component);
        }

        internal void SetActiveSilently(bool value)
        {
            active = value;
        }

        internal void MoveToScene(Scene target)
        {
            sceneData = Scenes.Find(target.handle);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                return transformComponent is RectTransform existing ? existing : transformComponent.ReplaceWithRectTransform();
            }
            if (componentType == typeof(Transform))
            {
                return transformComponent;
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add a component of type '" + componentType.FullName + "' to '" + name + "'.");
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Serialized.FillEmptyCollections(component);
            Attach(component);
            Lifecycle.ComponentAdded(component);
            return component;
        }

        internal void RemoveComponent(Component component)
        {
            ComponentList.Remove(component);
        }

        public void SetActive(bool value)
        {
            if (active == value || isDestroyed)
            {
                return;
            }
            bool wasActive = IsLive;
            active = value;
            if (wasActive != IsLive)
            {
                Lifecycle.ActivationChanged(this, !wasActive);
            }
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in ComponentList)
            {
                if (type.IsInstanceOfType(component) && !component.isDestroyed)
                {
                    return component;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }


        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public Component[] GetComponents(Type type)
        {
            return ComponentList.Where(component => type.IsInstanceOfType(component) && !component.isDestroyed).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return Lookup.InChildren(this, type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Lookup.InChildren(this, typeof(T), includeInactive).Cast<T>().ToArray();
        }




        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return Lookup.InChildren(this, type, includeInactive).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            return Lookup.InParent(this, type, includeInactive).FirstOrDefault();
        }


        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Registry.GameObjects.ToArray())
                {
                    if (root.activeInHierarchy && root.transform.parent == null && root.name == parts[0])
                    {
                        Transform found = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                        if (found != null && found.gameObject.activeInHierarchy)
                        {
                            return found.gameObject;
                        }
                    }
                }
                return null;
            }
            return Registry.GameObjects.FirstOrDefault(gameObject => gameObject.name == name && gameObject.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Registry.GameObjects.Where(gameObject => gameObject.activeInHierarchy && gameObject.tagName == tag).ToArray();
        }

        internal override void DestroyNow()
        {
            Lifecycle.DestroyGameObject(this);
        }
    }
}
