// Working replacement for Zenject's ZenAutoInjecter: on Awake of a copy made by plain Object.Instantiate, installs its GameObjectContext or injects its hierarchy, once, from the nearest context above it (a parent's GameObjectContext), else its scene's, else the project's.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Zenject
{
    public class ZenAutoInjecter : MonoBehaviour
    {
        // Kept outside the component, so a copy of an injected object (Object.Instantiate copies stand-in fields) starts uninjected.
        static readonly ConditionalWeakTable<ZenAutoInjecter, object> injected = new ConditionalWeakTable<ZenAutoInjecter, object>();

        // A container that instantiates or a context that injects the object first marks it, so Awake leaves it.
        internal void MarkInjected()
        {
            injected.AddOrUpdate(this, null);
        }

        private void Awake()
        {
            if (injected.TryGetValue(this, out _))
            {
                return;
            }
            MarkInjected();
            DiContainer container = null;
            for (Transform parent = transform.parent; parent != null && container == null; parent = parent.parent)
            {
                container = parent.GetComponent<GameObjectContext>()?.State.Container;
            }
            ProjectContext project = ProjectContext.Instance;
            container ??= project.Registry.GetSceneContextForScene(gameObject.scene)?.Container ?? project.Container;
            GameObjectContext context = GetComponent<GameObjectContext>();
            if (context != null)
            {
                context.Construct(container);
            }
            else
            {
                container.InjectGameObject(gameObject);
            }
        }
    }
}
