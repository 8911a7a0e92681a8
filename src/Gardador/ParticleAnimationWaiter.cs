/*
 * Produces an observable that completes once none of the given particle systems is alive any more,
 * checking once per frame. Both overloads fill one shared list, so a later call replaces the
 * particles that an earlier, still-running wait is checking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace Gardador
{
    /// <summary>
    /// Particle system のアニメーション終了を待つクラス
    /// </summary>
    public class ParticleAnimationWaiter
    {
        private List<ParticleSystem> particleList = new List<ParticleSystem>();

        /// <summary>
        /// parameticle system 1つのアニメーションを待つ
        /// </summary>
        public IObservable<Unit> WaitAnimation(ParticleSystem particle)
        {
            this.particleList.Clear();
            this.particleList.Add(particle);

            // The coroutine starts on subscription and reads the list each frame from then on.
            return Observable.FromCoroutine(() => this.WaitAnimation());
        }

        /// <summary>
        /// parameticle system 複数のアニメーションを待つ
        /// </summary>
        public IObservable<Unit> WaitAnimation(IEnumerable<ParticleSystem> particles)
        {
            this.particleList.Clear();
            foreach (var particle in particles)
            {
                this.particleList.Add(particle);
            }

            return Observable.FromCoroutine(() => this.WaitAnimation());
        }

        private IEnumerator WaitAnimation()
        {
            // An empty list, or one whose systems are all destroyed or finished, completes at once
            // without waiting a frame.
            while (this.IsAlive())
            {
                yield return null;
            }
        }

        /// <summary>
        /// 生存しているか
        /// </summary>
        private bool IsAlive()
        {
            foreach (var particle in this.particleList)
            {
                // Destroyed systems compare equal to null and are treated as finished.
                if (particle != null && particle.IsAlive() == true)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
