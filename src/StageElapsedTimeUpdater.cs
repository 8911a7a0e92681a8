/*
 * Counts elapsed stage and area seconds as reactive properties and advances both only while the
 * game state is Playing. The stage count restarts on each stage start event. The area count
 * restarts when an area finishes, so it measures time since the previous area ended.
 */
using UnityEngine;
using Zenject;
using UniRx;

namespace Gardador.SBW
{
    public class StageElapsedTimeUpdater : IStageElapsedTime, IInitializable, ITickable, System.IDisposable
    {
        [Inject]
        private IStageStartEvent stageStartEvent;
        [Inject]
        private IAreaSequenceEvent areaSequenceEvent;
        [Inject]
        private IGameState gameState;

        public IReadOnlyReactiveProperty<float> AreaElapsedTime => areaElapsedTime;
        public IReadOnlyReactiveProperty<float> StageElapsedTime => stageElapsedTime;

        private readonly CompositeDisposable disposables = new CompositeDisposable();
        private readonly ReactiveProperty<float> areaElapsedTime = new ReactiveProperty<float>(0f);
        private readonly ReactiveProperty<float> stageElapsedTime = new ReactiveProperty<float>(0f);

        public void Initialize()
        {
            stageStartEvent.OnTriggered
                .Subscribe(_ => { stageElapsedTime.Value = 0f; })
                .AddTo(disposables);
            areaSequenceEvent.OnAreaFinished
                .Subscribe(_ => { areaElapsedTime.Value = 0f; })
                .AddTo(disposables);
        }

        public void Tick()
        {
            // Any other state freezes both counts; at 60 frames per second, each Playing frame
            // adds about 0.0167.
            if (gameState.Current.Value == GameState.Playing)
            {
                // Each change raises the property's notification, so subscribers hear about every
                // Playing frame in which time advances.
                stageElapsedTime.Value += Time.deltaTime;
                areaElapsedTime.Value += Time.deltaTime;
            }
        }

        public void Dispose()
        {
            disposables.Dispose();
        }
    }
}
