/*
 * Moves to the title by loading the stage-select map for the saved world as the Single-mode scene,
 * then the title scene additively on top, in one transition.
 */
using UnityEngine;
using Zenject;
using Cysharp.Threading.Tasks;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    /// <summary>
    /// タイトルを読み込むコンポーネント
    /// </summary>
    public class TitleLoader : MonoBehaviour
    {
        [SerializeField]
        private AssetReferenceScene titleSceneReference;

        [Inject]
        private readonly IGameFlowService gameFlowService;

        [Inject]
        private readonly IWorldMasterData worldMasterData;
        
        [Inject]
        private readonly ISelectedStageModelSetter selectedStageModel;

        public async UniTask LoadAync()
        {
            string[] sceneNames = new string[2];
            // The world from the save data is lowered by one before the map lookup; for example, a
            // computed world of 3 asks for the map key of world 2.
            var selectedWorld = selectedStageModel.CalculateStageAtSaveData().Item1 - 1; //ワールド進行を最大進行値に合わせるためのマジックナンバー
            sceneNames[0] = worldMasterData.FindStageSelectMapKey(selectedWorld);
            sceneNames[1] = (string)titleSceneReference.RuntimeKey;
            await gameFlowService.TransitionAsync<IGameFlowScene>(sceneNames);
        }

    }

}
