/*
 * Area loader for the stage test that instantiates area prefabs instead of loading scenes. It
 * tracks at most one area object. Load always unloads the previous one first, then finds the
 * prefab for the area number and instantiates it through the Zenject container under the given
 * parent.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class StandaloneStageTestLoader : IAreaSceneLoader
    {
        private readonly DiContainer container;
        private readonly Transform parent;
        private readonly AreaPrefabBinding[] bindings;

        private GameObject areaObject;

        public StandaloneStageTestLoader(DiContainer container, Transform parent, AreaPrefabBinding[] bindings)
        {
            this.container = container;
            this.parent = parent;
            this.bindings = bindings;
        }

        public async UniTask Load(int world, int stage, int area)
        {
            await Unload();

            var prefab = GetAreaPrefab(area);

            // An area number with no binding leaves nothing loaded, and Load returns without the
            // extra frame yield.
            if (prefab == null)
            {
                return;
            }

            // Instantiating through the container lets Zenject inject the new object's components.
            var instantiatedObject = container.InstantiatePrefabForComponent<AreaObject>(prefab, parent);
            areaObject = instantiatedObject.gameObject;
            await UniTask.Yield();
        }

        public async UniTask Unload()
        {
            if (areaObject != null)
            {
                Object.Destroy(areaObject);
                areaObject = null;
            }

            await UniTask.Yield();
        }

        private AreaObject GetAreaPrefab(int area)
        {
            // The first binding with a matching number wins, so a later duplicate area number is
            // ignored.
            foreach (var binding in bindings)
            {
                if (binding.AreaNumber == area)
                {
                    return binding.Prefab;
                }
            }

            return null;
        }
    }
}
