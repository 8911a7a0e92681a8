// Working replacement for Unity's Transform: the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get
            {
                return parentTransform;
            }
            set
            {
                SetParent(value, true);
            }
        }

        public Transform root
        {
            get
            {
                Transform current = this;
                while (current.parentTransform != null)
                {
                    current = current.parentTransform;
                }
                return current;
            }
        }

        public int childCount
        {
            get
            {
                return children.Count;
            }
        }

        public Vector3 localPosition
        {
            get
            {
                return localPositionValue;
            }
            set
            {
                localPositionValue = value;
            }
        }

        public Quaternion localRotation
        {
            get
            {
                return localRotationValue;
            }
            set
            {
                localRotationValue = value;
            }
        }

        public Vector3 localScale
        {
            get
            {
                return localScaleValue;
            }
            set
            {
                localScaleValue = value;
            }
        }

        public Vector3 position
        {
            get
            {
                return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue);
            }
            set
            {
                localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
            }
        }

        public Quaternion rotation
        {
            get
            {
                return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue;
            }
            set
            {
                localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
            }
        }

        /// <summary>
        /// Parent and local scales are multiplied per axis with no regard to rotation, so under a
        /// rotated parent with non-uniform scale this stub gives a different result from Unity,
        /// which derives the value from the world matrix.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue);
            }
        }

        public Vector3 eulerAngles
        {
            get
            {
                return rotation.eulerAngles;
            }
            set
            {
                rotation = Quaternion.Euler(value);
            }
        }

        public Vector3 localEulerAngles
        {
            get
            {
                return localRotationValue.eulerAngles;
            }
            set
            {
                localRotation = Quaternion.Euler(value);
            }
        }

        public Vector3 forward
        {
            get
            {
                return rotation * Vector3.forward;
            }
            set
            {
                rotation = Quaternion.LookRotation(value);
            }
        }

        public Vector3 right
        {
            get
            {
                return rotation * Vector3.right;
            }
            set
            {
                rotation = Quaternion.FromToRotation(Vector3.right, value);
            }
        }

        public Vector3 up
        {
            get
            {
                return rotation * Vector3.up;
            }
            set
            {
                rotation = Quaternion.FromToRotation(Vector3.up, value);
            }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void SetLocalPositionAndRotation(Vector3 localPosition, Quaternion localRotation)
        {
            this.localPosition = localPosition;
            this.localRotation = localRotation;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTransform)
            {
                return;
            }
            for (Transform check = parent; check != null; check = check.parentTransform)
            {
                if (check == this)
                {
                    Debug.LogError("SetParent: '" + name + "' cannot be parented to its own child '" + parent.name + "'.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.IsLive;
            Scenes.SceneData sceneData = root.gameObject.sceneData;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            gameObject.sceneData = parent == null ? sceneData ?? Scenes.SceneForNewObject() : null;
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (wasActive != gameObject.IsLive)
            {
                Lifecycle.ActivationChanged(gameObject, !wasActive);
            }
        }

        static float Divide(float value, float by)
        {
            return by == 0f ? value : value / by;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 result = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentTransform == null ? result : parentTransform.TransformPoint(result);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            return InverseScale(Quaternion.Inverse(localRotationValue) * (local - localPositionValue));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            Vector3 result = localRotationValue * Vector3.Scale(localScaleValue, vector);
            return parentTransform == null ? result : parentTransform.TransformVector(result);
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 local = parentTransform == null ? vector : parentTransform.InverseTransformVector(vector);
            return InverseScale(Quaternion.Inverse(localRotationValue) * local);
        }

        Vector3 InverseScale(Vector3 value)
        {
            return new Vector3(Divide(value.x, localScaleValue.x), Divide(value.y, localScaleValue.y), Divide(value.z, localScaleValue.z));
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction, worldUp);
            }
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotationValue * Quaternion.Euler(eulers);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException in this stub, while
        /// Unity throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// A transform without a parent always reports 0 in this stub, while Unity gives its place
        /// among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex()
        {
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        /// <summary>
        /// On a transform without a parent this stub does nothing, while Unity moves the object
        /// within the scene's root order.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                return;
            }
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        internal void CopyFrom(Transform source)
        {
            localPositionValue = source.localPositionValue;
            localRotationValue = source.localRotationValue;
            localScaleValue = source.localScaleValue;
        }

        internal RectTransform ReplaceWithRectTransform()
        {
            RectTransform replacement = new RectTransform();
            replacement.CopyFrom(this);
            replacement.parentTransform = parentTransform;
            replacement.children = children;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(this)] = replacement;
            }
            foreach (Transform child in children)
            {
                child.parentTransform = replacement;
            }
            GameObject owner = gameObject;
            owner.Attach(replacement);
            isDestroyed = true;
            return replacement;
        }
    }
}
