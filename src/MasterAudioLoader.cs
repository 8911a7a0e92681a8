using UnityEngine;
using UniRx;
using Zenject;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using Cysharp.Threading.Tasks.Linq;
using Cysharp.Threading.Tasks;
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Gardador.SBW
{
    /// <summary>
    /// マスターオーディオシーンをロードするだけ
    /// </summary>
    public class MasterAudioLoader : MonoBehaviour
    {
        /// <summary>
        /// マスターオーディオのシーン
        /// </summary>
        [SerializeField] private AssetReferenceScene masterAudioScene;
        
        /// <summary>
        /// マスターオーディオシーン名
        /// </summary>
        private static readonly string masterAudioSceneName = "MasterAudio";
        
        /// <summary>
        /// シーンをロードしたかどうか
        /// </summary>
        private bool loadCompleted = false;

        private static MasterAudioLoader instance = null;

        [Inject] private IVoiceLocalizeSettings voiceLocalizeSettings;

        /// <summary>
        /// The first loader becomes the static instance and persists across scenes. Any later copy
        /// destroys itself, so only one instance remains.
        /// </summary>
        private void Start()
        {
            // 再生中にもう一度シーンが来た場合はマスターオーディオを破棄する
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;

            // Unparented first because DontDestroyOnLoad works on root objects.
            transform.parent  = null;
            DontDestroyOnLoad(this.gameObject);

            // If the scene is already loaded, loading completes at once without another additive
            // load.
            if (!SceneManager.GetSceneByName(masterAudioSceneName).isLoaded)
            {
                LoadScene();
                return;
            }
            
            loadCompleted = true;
        }

        /// <summary>
        /// シーンをロードする
        /// </summary>
        private async void LoadScene()
        {
            // Loads additively with activation deferred, then activates it explicitly below.
            var sceneLoader = Addressables.LoadSceneAsync(masterAudioScene, LoadSceneMode.Additive, false, 100);
            await sceneLoader;
            if (sceneLoader.Status != AsyncOperationStatus.Succeeded)
            {
                Debug.LogError("MasterAudioのシーンロードに失敗!!");
                loadCompleted = true;
                return;
            }

            var scene       = sceneLoader.Result;
            await scene.ActivateAsync();
            // The scene's VoiceLoader has handed over the voice root and table; the saved voice locale loads before the title.
            await voiceLocalizeSettings.LoadVoices();

            // A failed load also sets this above, where it only logs an error.
            loadCompleted = true;
        }

        /// <summary>
        /// ロード完了したかどうか
        /// </summary>
        public static bool IsLoadCompleted()
        {
            // Returns false until a loader has run Start.
            if (instance == null)
            {
                return false;
            }

            return instance.loadCompleted;
        } 
    }
}
