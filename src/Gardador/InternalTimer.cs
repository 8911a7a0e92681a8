/*
 * Counts down a number of seconds and emits OnFinished once the time drops below zero, exposing
 * the remaining time as a read-only reactive property. The MonoBehaviour constructor ties Update
 * to that component's frames; with the parameterless one the caller must call Update itself.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Gardador
{
    public class InternalTimer
    {
        bool paused;
        bool active;

        private readonly ReactiveProperty<float> secondsRemaining = new ReactiveProperty<float>();
        private readonly Subject<Unit> onFinished = new Subject<Unit>();
        private ReadOnlyReactiveProperty<float> readOnlySecondsRemaining;

        public IObservable<Unit> OnFinished => onFinished;

        public ReadOnlyReactiveProperty<float> SecondsRemaining => readOnlySecondsRemaining;
        public bool IsPaused => paused;
        public bool IsActive => active;

        public InternalTimer()
        {
            this.readOnlySecondsRemaining = this.secondsRemaining.ToReadOnlyReactiveProperty();
        }
        public InternalTimer(MonoBehaviour monoBehaviour)
        {
            this.readOnlySecondsRemaining = this.secondsRemaining.ToReadOnlyReactiveProperty();
            monoBehaviour.UpdateAsObservable()
                .Subscribe(_ =>
                {
                    this.Update();
                });
        }

        /// <summary>
        /// Calling this while already active just replaces the remaining time.
        /// </summary>
        public void Start(float secondsRemaining)
        {
            this.secondsRemaining.Value = secondsRemaining;
            active = true;
        }

        /// <summary>
        /// Clears the time without raising OnFinished.
        /// </summary>
        public void Stop()
        {
            secondsRemaining.Value = 0;
            active = false;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        /// <summary>
        /// Adds to the remaining time whether or not the timer is active; it does not restart a
        /// finished timer.
        /// </summary>
        public void Extend(float seconds)
        {
            secondsRemaining.Value += seconds;
        }

        public void Update()
        {
            if (paused)
                return;

            if (!active)
                return;

            // Scaled delta time, so the countdown halts while Time.timeScale is 0.
            secondsRemaining.Value -= Time.deltaTime;

            // Strictly below zero. Example: Start(0.05) at 0.02 s per frame reads 0.03, then 0.01,
            // then -0.01, finishing on the third frame.
            if (secondsRemaining.Value < 0)
            {
                active = false;
                onFinished.OnNext(Unit.Default);
            }
        }
    }
}
