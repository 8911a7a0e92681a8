// Working replacement for Unity's Component and Behaviour: the owner's lookups, tag, transform and the enabled flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;

        public GameObject gameObject
        {
            get
            {
                return owner;
            }
        }

        public Transform transform
        {
            get
            {
                return owner?.transform;
            }
        }

        public string tag
        {
            get
            {
                return owner.tag;
            }
            set
            {
                owner.tag = value;
            }
        }

        internal virtual void AttachTo(GameObject gameObject)
        {
            owner = gameObject;
        }

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public bool TryGetComponent<T>(out T component)
        {
            return owner.TryGetComponent(out component);
        }


        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public void GetComponents<T>(List<T> results)
        {
            owner.GetComponents(results);
        }

        public Component[] GetComponents(Type type)
        {
            return owner.GetComponents(type);
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return owner.GetComponentInChildren(type, includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }




        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return owner.GetComponentsInChildren(type, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return owner.GetComponentInParent<T>(includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            return owner.GetComponentInParent(type, includeInactive);
        }


        internal override void DestroyNow()
        {
            StandIn.Lifecycle.DestroyComponent(this);
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        internal bool awoken;
        internal bool enabledState;
        internal bool started;

        public bool enabled
        {
            get
            {
                return enabledFlag;
            }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                StandIn.Lifecycle.EnabledChanged(this);
            }
        }

        internal void SetEnabledSilently(bool value)
        {
            enabledFlag = value;
        }

        public bool isActiveAndEnabled
        {
            get
            {
                return enabledState;
            }
        }
    }
}
