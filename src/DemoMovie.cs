/*
 * Plays a timeline through a PlayableDirector and reports when it ends. Start registers this
 * instance with the injected model setter and pushes the skip gauge page. OnDestroy clears that
 * registration by passing null. Playback counts as finished once time reaches duration, so Stop
 * ends it by jumping time to duration, and the observer set up in Start then sees the change.
 */
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using UnityEngine.Playables;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class DemoMovie : MonoBehaviour, IDemoMovie
    {
        [SerializeField]
        private PlayableDirector playableDirector;
        [SerializeField]
        private bool isNotStopedBGM;
        [SerializeField]
        private PageContainer skipGaugePageContainer;
        
        [Inject]
        private IDemoMovieModelSetter demoMovieModelSetter;
        [Inject]
        private ISkipMasterData skipMasterData;

        public PlayableDirector PlayableDirector => playableDirector;

        public bool IsPlaying()
        {
            return playableDirector.time < playableDirector.duration;
        }

        public void Stop()
        {
            playableDirector.time = playableDirector.duration;
        }

        private void Start()
        {
            demoMovieModelSetter.SetDemoMovieImplement(this);
            skipGaugePageContainer.Push(skipMasterData.SkipGaugeViewKey, false);

            // The check runs every frame but only emits when the finished flag changes. Only the
            // change to true passes, and only while the director's wrap mode is Hold; with any
            // other wrap mode no stop is posted.
            playableDirector.ObserveEveryValueChanged(x => x.time >= playableDirector.duration)
                .TakeUntilDestroy(this)
                .Where(isFinish => isFinish)
                .Where(wrapMode => playableDirector.extrapolationMode == DirectorWrapMode.Hold)
                .Subscribe(_ =>
                {
                    demoMovieModelSetter.PostStopMovie();
                    MasterAudio.StopMixer();
                    
                    // When isNotStopedBGM is set in the inspector, the BGM keeps playing after the
                    // movie ends; the mixer is stopped either way.
                    if (!isNotStopedBGM)
                    {
                        BGMPlayer.Instance.Stop();
                    }
                });
        }

        private void OnDestroy()
        {
            demoMovieModelSetter.SetDemoMovieImplement(null);
        }
    }
}
