// Working replacement for the ZenjectSceneLoader that src calls: loads an Addressables scene reference through Addressables.LoadSceneAsync.
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public class ZenjectSceneLoader
    {
        public AsyncOperationHandle<SceneInstance> LoadScene(AssetReference sceneReference, LoadSceneMode loadMode)
        {
            return Addressables.LoadSceneAsync(sceneReference.RuntimeKey, loadMode);
        }
    }
}
