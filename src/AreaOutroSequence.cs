/*
 * Plays the boss-defeat outro for the current area. It shakes the camera and slows time in
 * unscaled time, then freezes players and the game. Next it swaps any earlier event scene for the
 * area's outro scene and hides players and the non-enemy children of enemyParent. It plays the
 * scene's BossEnemyPlayableDirector with the player camera off. Afterwards it brings back every
 * player, moves present boxes to the leader, and resets the camera. The loaded scene is kept in a
 * field so the next run or OnDestroy can unload it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Cysharp.Threading.Tasks;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.AddressableAssets;
using Cinemachine;
using System.Linq;
using System;

namespace Gardador.SBW
{
    public class AreaOutroSequence : MonoBehaviour, IAreaOutroSequence
    {
        /// <summary>
        /// Shake fired once at the start of the outro.
        /// </summary>
        [SerializeField]
        private CinemachineImpulseSource defeatImpulse;
        /// <summary>
        /// Length of the slow-motion window in real seconds, because the wait below ignores time
        /// scale.
        /// </summary>
        [SerializeField]
        private float stopDuration = 2.0f;
        /// <summary>
        /// Only its direct children are visited by SetEnemiesActive.
        /// </summary>
        [SerializeField]
        private Transform enemyParent;
        
        [Inject]
        private IPlayerList playerList;
        [Inject]
        private IPauseEffecter pauseEffecter;
        [Inject]
        private ISlowMotionEffector slowMotionEffector;
        [Inject]
        private ICurrentAreaObject currentAreaObj;
        [Inject]
        private IPlayerCamera playerCamera;
        
        private SceneInstance current;

        public async UniTask Execute()
        {
            // 時間の影響を受けないカメラインパルスの設定
            playerCamera.CinemachineBrainSetting.IgnoreTimeScale();
            
            await UniTask.Yield(); // Updateが先に走る可能性があるので,次のフレームからImpulseの設定
            // Impulses ignore time scale only during the slow-motion window, so the shake plays at
            // normal speed while time runs slowly.
            CinemachineImpulseManager.Instance.IgnoreTimeScale = true;
            defeatImpulse.GenerateImpulse();

            // Time runs at 0.01 scale. With stopDuration 2.0, the unscaled wait below ends after 2
            // real seconds, which covers only about 0.02 seconds of game time.
            slowMotionEffector.Execute(stopDuration, 0.01f);
            
            await UniTask.Delay(TimeSpan.FromSeconds(stopDuration), ignoreTimeScale:true);
            // Restored so later impulses follow the time scale again.
            CinemachineImpulseManager.Instance.IgnoreTimeScale = false;

            // プレイヤー自体をポーズ状態にする
            playerList.SetPlayersPlayable(false);
            
            // 停止する
            pauseEffecter.Pause();
            
            // シーンのアンロード
            if (current.Scene.isLoaded)
            {
                await UnloadSceneAsync(current);
                // Cleared so OnDestroy does not unload the same scene twice.
                current = default;
            }

            await UniTask.DelayFrame(1);
            
            // シーンの読み込み
            var assetReference = currentAreaObj.Current.EventScenes.OutroScene;
            // Additive, so the area scene and its items stay loaded.
            var handle = assetReference.LoadSceneAsync(LoadSceneMode.Additive, true);
            await handle;
            var instance = handle.Result;
            current = instance;
            await instance.ActivateAsync(); // アクティベート
            
            BossEnemyPlayableDirector playableDirector = null;
            // The outro scene must have a BossEnemyPlayableDirector on a root object; the first
            // match is used.
            foreach (var rootObject in current.Scene.GetRootGameObjects())
            {
                if (rootObject.TryGetComponent(out playableDirector))
                {
                    break;
                }
            }

            // Players and non-enemy objects are hidden while the game is still paused, before the
            // cutscene starts.
            playerList.SetPlayersActive(false);
            SetEnemiesActive(false);
            
            // スロー解除
            pauseEffecter.Resume();
            
            // 任意のアウトロ演出の再生
            playableDirector.Play();
            // The player camera is switched off only after Play has started.
            playerCamera.Camera.gameObject.SetActive(false);
            // Polls IsDone once per frame.
            await UniTask.WaitUntil(() => playableDirector.IsDone());
            
            // ボスの死とともに宝箱も消えていたので,プレイヤーが子オブジェクトになっている前提で,プレイヤーの座標に宝箱を設置場所をずらす
            playerList.SetPlayersActiveIncludeDeadPlayer(true);
            // Players are reactivated, dead ones included, before the leader's position is read
            // below.
            playerList.SetPlayersPlayable(true);
            var targetPosition = playerList.GetLeader().Position;
            // Every spawned PresentBox item is moved to the same leader position, so several boxes
            // end up stacked on one spot.
            foreach (var x in currentAreaObj.Current.ItemSpawner.ItemObjList
                .Where(x => x.Container.Item.FieldItemType == FieldItemType.PresentBox))
            {
                x.gameObject.transform.position = targetPosition;
            }
            
            // カメラを元に戻す
            playerCamera.CinemachineBrainSetting.Reset();
            playerCamera.Camera.gameObject.SetActive(true);
            
            // Only the director is disabled; the outro scene stays loaded until the next Execute
            // or OnDestroy.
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

        /// <summary>
        /// Children that have an EnemyBehaviour are never toggled. Dead ones are finished with
        /// DieImmediately, and living ones are skipped. Only the other children get isActive.
        /// </summary>
        private void SetEnemiesActive(bool isActive)
        {
            foreach (Transform child in enemyParent)
            {
                if (child.TryGetComponent<EnemyBehaviour>(out var enemyBehaviour))
                {
                    if (enemyBehaviour.Dead.IsDead)
                    {
                        enemyBehaviour.Dead.DieImmediately();
                    }
                    continue;
                }
                
                child.gameObject.SetActive(isActive);
            }
        }
    }
}
