/*
 * Wraps waiting for an Animator's current state to reach normalizedTime 1 as a UniRx observable
 * that completes at that point.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;

namespace Gardador
{
    public class AnimatorAnimationWaiter
    {
        private Animator animator;
        private int layerIndex;

        public IObservable<Unit> WaitAnimation(Animator animator)
        {
            this.animator = animator;
            return Observable.FromCoroutine(() => this.WaitAnimation());
        }

        private IEnumerator WaitAnimation()
        {
            // Checked once per frame on layer 0, the default of layerIndex; a looping state
            // finishes after its first cycle.
            while (this.animator.GetCurrentAnimatorStateInfo(this.layerIndex).normalizedTime < 1.0f)
            {
                yield return null;
            }
        }
    }
}
