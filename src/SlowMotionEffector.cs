/*
 * Changes Unity's global time scale, fixed time step and automatic physics simulation for slow
 * motion and pause. The defaults are captured once, in the constructor, as whatever was in effect
 * then. Execute, Pause and Resume each clear any pending restore timer first, so the latest call
 * wins; a Pause during slow motion is not undone by the earlier timer.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class SlowMotionEffector : ISlowMotionEffector, IPauseEffecter, IDisposable
    {
        private float defaultTimeScale;
        private float defaultTimeStep;

        private readonly CompositeDisposable disposables = new CompositeDisposable();

        public SlowMotionEffector()
        {
            defaultTimeScale = Time.timeScale;
            defaultTimeStep = Time.fixedDeltaTime;
        }

        public void Execute(float duration, float scale = 0.15f)
        {
            disposables.Clear();

            Time.timeScale = scale;
            // The fixed step shrinks with the scale; for example, 0.02 at scale 0.15 becomes
            // 0.003.
            Time.fixedDeltaTime = defaultTimeStep * scale;
            Physics.autoSimulation = false;

            // The timer ignores time scale, so duration is measured in real seconds even while the
            // game is slowed.
            Observable.Timer(TimeSpan.FromSeconds(duration), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(_ =>
                {
                    Time.timeScale = defaultTimeScale;
                    Time.fixedDeltaTime = defaultTimeStep;
                    Physics.autoSimulation = true;
                })
                .AddTo(disposables);
        }

        public void Pause()
        {
            disposables.Clear();

            Time.timeScale = 0.0f;
            Time.fixedDeltaTime = defaultTimeStep;
            Physics.autoSimulation = false;
        }

        public void Resume()
        {
            disposables.Clear();

            Time.timeScale = defaultTimeScale;
            Time.fixedDeltaTime = defaultTimeStep;
            Physics.autoSimulation = true;
        }

        public void Dispose()
        {
            disposables.Dispose();
        }
    }
}
