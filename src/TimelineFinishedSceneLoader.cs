/*
 * When the watched timeline finishes, it loads the referenced Addressables scene in Single mode
 * through Zenject's scene loader. A loading screen is shown before the load and hidden when the
 * load completes.
 */
using UnityEngine;
using Zenject;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace Gardador.SBW
{
    public class TimelineFinishedSceneLoader : TimelineFinishedActionBase
    {
        [SerializeField]
        private AssetReferenceScene loadSceneReference;

        [Inject]
        ZenjectSceneLoader sceneLoader;

        [Inject]
        IScreenService screenService;

        override public void OnFinish()
        {
            screenService.Loading.Show();

            sceneLoader.LoadScene(
                loadSceneReference, 
                LoadSceneMode.Single
            )
            .Completed += (AsyncOperationHandle<SceneInstance> op) =>
            {
                // Unused assets are released after the new scene has replaced the old one, and
                // only then is the loading screen hidden.
                Resources.UnloadUnusedAssets();
                screenService.Loading.Hide();
            };
        }
    }
}
