/*
 * Plays the current area's intro cutscene. It blacks out the screen, unloads any event scene left
 * from an earlier run, and loads the area's intro scene additively through Addressables. It then
 * plays the BossEnemyPlayableDirector found in that scene while the player camera is switched off,
 * and restores the camera when the director reports it is done. The loaded SceneInstance stays in
 * a field, so the next Execute or OnDestroy can unload it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Cysharp.Threading.Tasks;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    public class AreaIntroSequencer : MonoBehaviour, IAreaIntroSequencer
    {
        [Inject]
        private ICurrentAreaObject currentAreaObj;
        [Inject]
        private IScreenService screenService;
        [Inject]
        private IPlayerCamera playerCamera;
        
        /// <summary>
        /// Scene loaded by the last Execute. It is default when nothing is loaded, so isLoaded is
        /// false and no unload happens.
        /// </summary>
        private SceneInstance current;
        
        public async UniTask Execute()
        {            
            // スクリーンを黒くする
            screenService.Loading.Show();
            await screenService.IrisShot.IrisInAsync();
            
            // シーンのアンロード
            if (current.Scene.isLoaded)
            {
                await UnloadSceneAsync(current);
                // Cleared after unloading so OnDestroy does not unload the same scene again.
                current = default;
            }

            await UniTask.DelayFrame(1);
            
            // シーンの読み込み
            var assetReference = currentAreaObj.Current.EventScenes.IntroScene;
            // Additive, so the area scene stays loaded; activateOnLoad is true.
            var handle = assetReference.LoadSceneAsync(LoadSceneMode.Additive, true);
            await handle;
            var instance = handle.Result;
            current = instance;
            await instance.ActivateAsync(); // アクティベート
            
            // カメラの位置を固定していたオブジェクトの取得と停止
            playerCamera.Camera.gameObject.SetActive(false);
            BossEnemyPlayableDirector playableDirector = null;
            // The intro scene must hold a BossEnemyPlayableDirector on a root object. Children are
            // not searched, and the first match is used.
            foreach (var rootObject in current.Scene.GetRootGameObjects())
            {
                if (rootObject.TryGetComponent(out playableDirector))
                {
                    break;
                }
            }
            
            screenService.Loading.Hide();
            
            // 任意のイントロ演出の再生
            playableDirector.Play();
            // Polls IsDone once per frame until the cutscene finishes.
            await UniTask.WaitUntil(() => playableDirector.IsDone());
            
            playerCamera.Camera.gameObject.SetActive(true);
            // The director is only disabled; its scene stays loaded until the next Execute or
            // OnDestroy.
            playableDirector.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// 指定したシーンのアンロード
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        private async UniTask UnloadSceneAsync(SceneInstance instance)
        {
            await Addressables.UnloadSceneAsync(instance);
        }

        // シーン遷移に失敗した場合,登録を解除する
        private void OnDestroy()
        {
            if (current.Scene.isLoaded)
            {
                // OnDestroy cannot await, so the unload is started and left to finish.
                UnloadSceneAsync(current).Forget();
            }
        }
    }
}
