/*
 * Wraps a PlayableDirector with Play, Stop and a check that reports whether playback time has
 * reached the timeline's duration.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Gardador.SBW
{
    /// <summary>
    /// TimelineをStageSelectに導入する感じである、簡単なシーケンスを行う時に使用する
    /// ↑このクラスを使う必要はないかも、シーケンスを再生しているシーンの再生が止まるとシーケンスが再生されない、gameObjectの都合で
    /// </summary>
    public class StageSelectMapPlayableDirector : MonoBehaviour, IStageSelectMapPlayableDirector
    {
        [SerializeField] private PlayableDirector playableDirector;

        /// <summary>
        /// True once time is at or past duration.
        /// </summary>
        public bool IsFinish => playableDirector.time >= playableDirector.duration;

        public void Play()
        {
            playableDirector.Play();
        }

        public void Stop()
        {
            playableDirector.Stop();
        }
    }
}
