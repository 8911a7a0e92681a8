// Working replacement for Zenject's ZenAutoInjecter: on Awake of a copy made by plain Object.Instantiate, installs its GameObjectContext or injects its hierarchy from its scene's context, once.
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
            ProjectContext project = ProjectContext.Instance;
            SceneContext sceneContext = project.Registry.GetSceneContextForScene(gameObject.scene);
            DiContainer container = sceneContext != null ? sceneContext.Container : project.Container;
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
