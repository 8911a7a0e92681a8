/*
 * Plays one AnimationClip through a sibling AnimancerComponent. It plays automatically in Start
 * when isPlayOnStart is set, or on demand through Play and Stop.
 */
using UnityEngine;
using UniRx;
using Animancer;
using Animancer.FSM;

namespace Gardador.SBW
{
    /// <summary>
    /// InspecterからAnimancerのクリップを動かすクラス
    /// </summary>
    [RequireComponent(typeof(AnimancerComponent))]
    public class SimpleAnimancerClipPlayer : MonoBehaviour
    {
        [SerializeField] private AnimancerComponent animancer;
        [SerializeField] private bool isPlayOnStart = true;
        [SerializeField] private AnimationClip clip;

        public AnimancerComponent Animancer => animancer;

        public void Play(float speed = 1f)
        {
            // Play returns the clip's state, and its Speed is set on every call, so 2 plays at
            // double rate and 0 holds the current pose.
            animancer.Play(clip).Speed = speed;
        }
        public void Stop()
        {
            animancer.Stop(clip);
        }

        private void Start()
        {
            if (isPlayOnStart)
            {
                // Start plays without touching Speed, so the state keeps whatever speed it already
                // had.
                animancer.Play(clip);
            }
        }

        private void Reset()
        {
            // Reset runs in the editor when the component is added or reset, and fills the
            // reference from the component that RequireComponent guarantees.
            animancer = GetComponent<AnimancerComponent>();
        }
    }
}
