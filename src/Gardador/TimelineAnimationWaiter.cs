/*
 * Turns a PlayableDirector run into an observable that completes on the first frame the director
 * is not playing.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine.Playables;

namespace Gardador
{
    public class TimelineAnimationWaiter
    {
        private PlayableDirector director;

        public IObservable<Unit> WaitAnimation(PlayableDirector director)
        {
            // The director is stored in a shared field, so a second call made before the first
            // observable is subscribed replaces it.
            this.director = director;
            return Observable.FromCoroutine(() => WaitAnimation());
        }

        IEnumerator WaitAnimation()
        {
            while (director.IsPlaying())
            {
                yield return null;
            }
        }
    }
}
