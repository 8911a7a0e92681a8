/*
 * Plays a blink animation on this object, showing it for the clip and hiding it when the clip's
 * observable emits.
 */
using UnityEngine;
using Animancer;
using UniRx;

namespace Gardador.SBW
{
    public class SnowBallBlinker : MonoBehaviour
    {
        [SerializeField] private AnimancerComponent animator;
        [SerializeField] private AnimationClip clip;

        private CompositeDisposable disposables = new();

        /// <summary>
        /// 点滅する 
        /// </summary>
        public void Blink()
        {
            // Dropping the earlier subscription lets a repeated Blink restart without a stale one
            // hiding the object early.
            disposables.Clear();
            gameObject.SetActive(true);

            animator.PlayAsObservable(clip)
                .Subscribe(_ =>
                {
                    gameObject.SetActive(false);
                })
                .AddTo(disposables);
        }

        private void OnDestroy()
        {
            disposables.Dispose();
        }
    }
}
