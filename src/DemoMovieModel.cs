/*
 * Holds the registered demo movie player and drives demo scene loading, transitions and unloading
 * through the game flow service. A playing demo reports its end by calling PostStopMovie, which
 * fires OnPostStopMovie. TransitionOPDemoSceneAsync waits on that signal before loading stage 1-1,
 * and other subscribers can use the same signal to end their own sequences. StopMovie has no
 * effect until SetDemoMovieImplement has supplied a player.
 */
using Cysharp.Threading.Tasks;
using UnityEngine.AddressableAssets;
using Zenject;
using UniRx;
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using UnityEngine.SceneManagement;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class DemoMovieModel : IDemoMovieModelSetter, IDemoMovieModel
    {
        [Inject] private IGameFlowService gameFlowService;
        [Inject] private ISelectedStageModelSetter selectedStageModel;
        /// <summary>
        /// Fires once per PostStopMovie call. A Subject keeps no last value, so a subscriber that
        /// arrives after a call does not receive it.
        /// </summary>
        private readonly Subject<Unit> onPostStopMovie = new Subject<Unit>();
        public IObservable<Unit> OnPostStopMovie => onPostStopMovie;
        private IDemoMovie demoMovie;
        public void SetDemoMovieImplement(IDemoMovie demoMovie)
        {
            this.demoMovie = demoMovie;
        }

        public void StopMovie()
        {
            // No player exists until SetDemoMovieImplement runs, so a stop request before then is
            // ignored.
            if (demoMovie == null)
            {
                return;
            }

            if (demoMovie.IsPlaying())
            {
                demoMovie.Stop();
            }
        }

        public void PostStopMovie()
        {
            onPostStopMovie.OnNext(Unit.Default);
        }
        /// <summary>
        /// デモシーンへ遷移
        /// </summary>
        /// <returns></returns>
        public async UniTask TransitionDemoSceneAsync(AssetReferenceScene loadSceneReference)
        {
            // The scene reference's runtime key is cast to a string and passed to the flow service
            // as the scene name, so a key that is not a string throws here.
            var demoScene = (string) loadSceneReference.RuntimeKey;
            await gameFlowService.TransitionAsync<IGameFlowScene>(demoScene, FadeType.Normal);
        }
        
        /// <summary>
        /// OPデモシーンへ遷移
        /// </summary>
        /// <returns></returns>
        public async UniTask TransitionOPDemoSceneAsync(AssetReferenceScene loadSceneReference)
        {
            await TransitionDemoSceneAsync(loadSceneReference);

            // OP終了通知待機
            await OnPostStopMovie.ToUniTask(useFirstValue: true);
            // ステージ1-1に遷移
            await selectedStageModel.LoadStageSceneAsync(1,1);
        }

        /// <summary>
        /// デモシーンを非同期で読み込む
        /// </summary>
        /// <returns></returns>
        public async UniTask LoadDemoSceneAsync(AssetReferenceScene loadSceneReference)
        {
            var demoScene = (string) loadSceneReference.RuntimeKey;
            await gameFlowService.LoadSceneAsync<IGameFlowScene>(demoScene, LoadSceneMode.Additive);
        }

        /// <summary>指定したデモシーンを非ロード</summary>
        /// <param name="sceneName">デモシーン名</param>
        public async UniTask UnloadDemoSceneAsync(string sceneName)
        {
            await gameFlowService.UnloadSceneAsync(sceneName);
            // デモムービー用のBlankCameraをBlankSceneの創作に切り替え
            // このままだとタイトルなど他のシーンで使用できない
            // BlankSceneのカメラを無効化してタイトルシーンのBlankCameraを有効化する
            gameFlowService.GameBaseScene.SetActiveBlankCamera(false);
        }
    }
}
