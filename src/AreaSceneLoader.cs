/*
 * Loads one area scene additively and unloads the previous one, with the stored area scene as the
 * only state that Load and Unload share. Load always calls Unload first and then looks up the
 * area's scene reference in the stage list. When no scene exists, it clears the stored scene and
 * returns early. Unload releases the scene by name, then frees unused assets and runs a garbage
 * collection; a second call in a row does nothing.
 */
using Cysharp.Threading.Tasks;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// エリアのシーンの読み込みと破棄を管理するクラス
    /// </summary>
    public class AreaSceneLoader : IAreaSceneLoader
    {
        private IStageListData stageListData;

        /// <summary>
        /// Null when no area scene is loaded; Unload checks it before releasing anything.
        /// </summary>
        private IStageAreaScene stageAreaScene;

        [Inject]
        private IGameFlowService gameFlowService;

        [Inject]
        public AreaSceneLoader(IStageListData stageListData)
        {
            this.stageListData = stageListData;
        }

        public async UniTask Load(int world, int stage, int area)
        {
            // ローディングを速くする
            LoadingFaster.Enable();

            await Unload();

            var sceneReference =
                stageListData.GetScene(world, stage, area);

            // エリアデータがなければ終了
            if (sceneReference == null)
            {
                this.stageAreaScene = null;
                return;
            }

            var sceneKey = (string)sceneReference.RuntimeKey;

            var areaScene =
                await this.gameFlowService.LoadSceneAsync<IStageAreaScene>(
                    sceneKey,
                    UnityEngine.SceneManagement.LoadSceneMode.Additive);
            this.stageAreaScene = areaScene;

            LoadingFaster.Disable();

            await UniTask.Yield();
        }

        public async UniTask Unload()
        {
            // ステージオブジェクトを破棄
            if (this.stageAreaScene != null)
            {
                await this.gameFlowService.UnloadSceneAsync(this.stageAreaScene.Scene.name);
                await UnityEngine.Resources.UnloadUnusedAssets();
                System.GC.Collect();

                this.stageAreaScene = null;
            }
        }
    }
}
