// Stand-in engine copying for Object.Instantiate: hierarchy, components and serialised field values, references inside remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    internal static class Cloning
    {
        static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(GameObject) };

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.isDestroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return CloneAsset(original);
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component source, Component copy)> pairs = new List<(Component, Component)>();
            GameObject copy = CloneObject(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach ((Component sourceComponent, Component copyComponent) in pairs)
            {
                CopyFields(sourceComponent, copyComponent, map, 0);
            }
            Transform copyTransform = copy.transform;
            Vector3 worldPosition = source.transform.position;
            Quaternion worldRotation = source.transform.rotation;
            if (parent != null)
            {
                copyTransform.parentTransform = parent;
                parent.children.Add(copyTransform);
                if (worldSpace && position == null)
                {
                    copyTransform.position = worldPosition;
                    copyTransform.rotation = worldRotation;
                }
            }
            else
            {
                copy.sceneData = Scenes.SceneForNewObject();
                if (source.transform.parent != null)
                {
                    copyTransform.SetPositionAndRotation(worldPosition, worldRotation);
                    copyTransform.localScale = source.transform.lossyScale;
                }
            }
            if (position != null)
            {
                copyTransform.position = position.Value;
                copyTransform.rotation = rotation.Value;
            }
            if (copy.IsLive)
            {
                Lifecycle.ActivationChanged(copy, true);
            }
            return original is Component ? map[original] : copy;
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.SetActiveSilently(source.activeSelf);
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            foreach (Component component in source.ComponentList)
            {
                Component copyComponent = component is Transform ? (component is RectTransform ? new RectTransform() : new Transform()) : (Component)Create(component.GetType());
                map[component] = copyComponent;
                copy.Attach(copyComponent);
                pairs.Add((component, copyComponent));
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)copyComponent).SetEnabledSilently(behaviour.enabled);
                }
            }
            copy.transform.CopyFrom(source.transform);
            foreach (Transform child in source.transform.children)
            {
                Transform childCopy = CloneObject(child.gameObject, map, pairs).transform;
                childCopy.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)Create(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
            }
            else
            {
                copy = original.ShallowClone();
            }
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject asset)
            {
                Lifecycle.ScriptableObjectCreated(asset);
            }
            return copy;
        }

        static object Create(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
        }

        // Game types copy their serialised fields (as Unity does); stand-in types of this assembly copy every field.
        static void CopyFields(object source, object copy, Dictionary<Object, Object> map, int depth)
        {
            for (Type type = source.GetType(); type != null && type != typeof(object) && Array.IndexOf(coreTypes, type) < 0; type = type.BaseType)
            {
                bool standIn = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (standIn ? !field.IsLiteral && !typeof(Delegate).IsAssignableFrom(field.FieldType) : Serialized.IsSerializedField(field))
                    {
                        field.SetValue(copy, CopyValue(field.GetValue(source), map, depth));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    // A null stays null here, whereas Unity's serialiser gives a null field of a
                    // plain serialisable class a new default instance in the clone.
                    return null;
                case Object unityObject:
                    return map.TryGetValue(unityObject, out Object mapped) ? mapped : unityObject;
                case string _:
                    return value;
                case UnityEventBase _:
                    // A UnityEvent becomes a new, empty instance here, so the clone has no
                    // listeners; Unity copies the event's serialised persistent listeners into the
                    // clone.
                    return Create(value.GetType());
                case Array array when array.Rank == 1:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int index = 0; index < array.Length; index++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(index), map, depth), index);
                    }
                    return arrayCopy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                return Activator.CreateInstance(type, value);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList listCopy = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    listCopy.Add(CopyValue(element, map, depth));
                }
                return listCopy;
            }
            // A struct is returned as the same value without a field-by-field copy. Object
            // references inside it still point into the original hierarchy, whereas Unity remaps
            // them to the clone's own objects.
            if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && depth < 10 && !typeof(Delegate).IsAssignableFrom(type))
            {
                object copy = Create(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
