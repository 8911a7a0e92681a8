/*
 * Area loader for the standalone area test that never instantiates anything: Load only clears any
 * tracked area object and then waits a frame.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Debug専用
    /// </summary>
    public class StandaloneAreaTestLoader : IAreaSceneLoader, System.IDisposable
    {
        private GameObject areaObject;
        private DiContainer container;
        private Transform parent;

        public StandaloneAreaTestLoader(DiContainer container, Transform parent)
        {
            this.container = container;
            this.parent = parent;
        }

        public async UniTask Load(int world, int stage, int area)
        {
            // Unload is awaited first, so any tracked area object is destroyed before the extra
            // frame yield.
            await Unload();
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

        public void Dispose()
        {
            // Dispose only drops the container reference; the tracked area object is left to
            // Unload.
            container = null;
        }
    }
}
