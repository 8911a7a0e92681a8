/*
 * Map scene entry component that asks for its scene to be made active and switches dynamic
 * resolution off as soon as it wakes, through the injected service.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class StageSelectMapScene : MonoBehaviour, IStageSelectMapScene
    {
        public bool IsActiveScene => true;

        [Inject]
        private readonly IDynamicResolutionService dynamicResolutionService;

        public void OnLoaded(UnityEngine.SceneManagement.Scene scene)
        {
        }
        public void OnTransitioned()
        {
        }

        void Awake()
        {

            //--ステージマップに戻ってくると、プレイヤーが真っ白になるー＞動的解像度制御を無効化
            dynamicResolutionService.Disable();
       }
    }
}
