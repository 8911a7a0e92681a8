/*
 * Plays a group of particle systems as one effect and reports its end through OnFinished after a
 * set duration measured by an internal timer. Play activates the object, restarts every system
 * from time zero and starts the timer. Stop just deactivates the object, and IsPlaying reads that
 * active flag. OnFinished fires only when no system loops, because Start subscribes to the timer
 * only in that case. With isAutoStop, Play also hooks Stop to OnFinished.
 */
using UnityEngine;
using System;
using System.Linq;
using UniRx;

namespace Gardador.SBW
{
    public class ParticlePlayer : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem[] particles = default;
        [SerializeField]
        private float duration = default;

        /// <summary>
        /// The timer is created on first access.
        /// </summary>
        private InternalTimer Timer => timer ?? (timer = new InternalTimer(this));
        public IObservable<Unit> OnFinished => onFinished;

        private readonly CompositeDisposable stopDisposables = new CompositeDisposable();
        private readonly Subject<Unit> onFinished = new Subject<Unit>();
        private InternalTimer timer = default;

        public void Play(bool isAutoStop = false)
        {
            gameObject.SetActive(true);

            foreach (var particle in particles)
            {
                // Simulate with restart resets each system and its children to time zero before
                // Play, so a reused effect starts fresh rather than resuming.
                particle.Simulate(0f, true, true);
                particle.Play();
            }

            Timer.Start(duration);
            // Clearing before the optional subscription keeps at most one auto-stop handler, so
            // repeated Play calls do not stack Stop calls.
            stopDisposables.Clear();
            if (isAutoStop)
            {
                OnFinished.Subscribe(_ =>
                {
                    Stop();
                }).AddTo(stopDisposables);
            }
        }

        public void Stop()
        {
            gameObject.SetActive(false);
        }

        public bool IsPlaying()
        {
            return gameObject.activeSelf;
        }

        public void StopParticle()
        {
            foreach (var particle in particles)
            {
                // Stop(true) also stops child systems. Emission ends, but live particles remain
                // until IsAlive turns false.
                particle.Stop(true);
            }
        }

        public bool IsAlive()
        {
            foreach (var particle in particles)
            {
                if (particle.IsAlive())
                {
                    return true;
                }
            }

            return false;
        }

        private void Start()
        {
            // A looping system has no natural end, so in that case OnFinished is never raised.
            if (IsLoopParticleExists())
            {
                return;
            }

            Timer
                .OnFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    onFinished.OnNext(Unit.Default);
                });
        }

        private void OnDestroy()
        {
            stopDisposables.Dispose();
            onFinished.Dispose();
        }

        private bool IsLoopParticleExists()
        {
            foreach (var particle in particles)
            {
                if (particle.main.loop)
                {
                    return true;
                }
            }

            return false;
        }

        private void SetUpParticles()
        {
            particles = GetComponentsInChildren<ParticleSystem>();
            // Duration is the largest system duration plus its constant start lifetime. For
            // example, systems of 2 s with lifetime 1 s and 1.5 s with lifetime 3 s give max(3,
            // 4.5) = 4.5 s.
            duration = particles.Select(p => p.main.duration + p.main.startLifetime.constant).Max();
        }
    }
}
