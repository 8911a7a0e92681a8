/*
 * Base for actions that run when a PlayableDirector reaches its end. Start watches IsFinish every
 * frame and calls the overridable OnFinish when it becomes true while the director's wrap mode is
 * Hold. The subscription ends when this component is destroyed.
 */
using UnityEngine;
using UnityEngine.Playables;
using UniRx;

namespace Gardador.SBW
{
    public abstract class TimelineFinishedActionBase : MonoBehaviour 
    {
        [SerializeField]
        PlayableDirector playableDirector;

        public bool IsFinish { get{ return playableDirector.time >= playableDirector.duration; } }

        public virtual void OnFinish() {}

        void Start()
        {
            // Only changes of IsFinish are observed, so OnFinish runs again only if time drops
            // below duration and then reaches it again.
            this.ObserveEveryValueChanged(x => x.IsFinish)
                .TakeUntilDestroy(this)
                .Where(isFinish => isFinish)
                .Where(wrapMode => (playableDirector.extrapolationMode == DirectorWrapMode.Hold))
                // プロパティeventを発行して、subscribeする
                .Subscribe(_ => {
                    OnFinish();
                });
        }
    }
}
