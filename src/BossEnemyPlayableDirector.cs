/*
 * Wraps a PlayableDirector so callers can start its timeline and poll for its end; ExecuteAlways
 * makes it run in edit mode too.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Gardador.SBW
{
    /// <summary>
    /// ボスエネミーの演出再生
    /// </summary>
    [ExecuteAlways]
    public class BossEnemyPlayableDirector : MonoBehaviour
    {
        [SerializeField] private PlayableDirector playableDirector;

        public bool IsDone()
        {
            // Done once time reaches duration; a director with zero duration counts as done at
            // time 0.
            return playableDirector.duration <= playableDirector.time;
        }

        public void Play()
        {
            playableDirector.Play();
        }
    }
}
