// Stand-in engine helper: component searches down and up a hierarchy, as GetComponent(s)InChildren/InParent do.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Lookup
    {
        internal static IEnumerable<Component> InChildren(GameObject gameObject, Type type, bool includeInactive)
        {
            if (gameObject.isDestroyed || (!includeInactive && !gameObject.activeInHierarchy))
            {
                yield break;
            }
            foreach (Component component in gameObject.ComponentList.ToArray())
            {
                if (type.IsInstanceOfType(component) && !component.isDestroyed)
                {
                    yield return component;
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                foreach (Component component in InChildren(child.gameObject, type, includeInactive))
                {
                    yield return component;
                }
            }
        }

        internal static IEnumerable<Component> InParent(GameObject gameObject, Type type, bool includeInactive)
        {
            for (Transform current = gameObject.transform; current != null; current = current.parentTransform)
            {
                if (!includeInactive && !current.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in current.gameObject.ComponentList.ToArray())
                {
                    if (type.IsInstanceOfType(component) && !component.isDestroyed)
                    {
                        yield return component;
                    }
                }
            }
        }
    }
}
