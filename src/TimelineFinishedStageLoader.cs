/*
 * When the watched timeline finishes, it asks the injected stage model to load the configured
 * world and stage. Forget discards the returned task, so OnFinish returns without waiting.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using Zenject;

namespace Gardador.SBW
{
    public class TimelineFinishedStageLoader : TimelineFinishedActionBase
    {
        [SerializeField]
        int world;

        [SerializeField]
        int stage;

        [Inject]
        ISelectedStageModelSetter selectedStageModel;

        override public void OnFinish()
        {
            selectedStageModel.LoadStageSceneAsync(world, stage).Forget();
        }
    }
}
