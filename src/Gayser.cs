/*
 * Runs a repeating geyser cycle driven by two timers. After an initial delay the interval timer
 * runs; its end starts the splash and the duration timer, and the duration's end stops the splash
 * and restarts the interval timer, looping indefinitely. Anything with an IDamageApplicable
 * component that enters the trigger is knocked back and damaged. An animation text event named
 * StartEmission plays the emission sound, which stops whenever the splash stops or the object is
 * destroyed. Stop halts both timers and the splash, and Restart resumes from the interval phase.
 */
using System;
using Animancer;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class Gayser : MonoBehaviour
    {
        /// <summary>
        /// Seconds between splashes: an interval of 10 with a duration of 5 and no delay gives
        /// splashes from 10 to 15 s, 25 to 30 s and so on.
        /// </summary>
        [SerializeField] private float interval = 10;
        [SerializeField] private float duration = 5;
        [SerializeField] private float delay;
        [SerializeField] private KnockbackForce knockbackForce;
        [SerializeField] private GameObject water;
        [SerializeField] private ParticleEmmisionController emissionController;
        [SerializeField] private AnimancerComponent animancer;
        [SerializeField] private AnimationClip startClip;
        [SerializeField] private AnimationClip finishClip;
        [SerializeField] private TriggerEventObserver triggerEvent;
        [SerializeField] private int damageAmount = 1;
        //エミッションの演出を可変し始めるキー
        [SerializeField] private AnimationEventReciever eventReciever;

        [SerializeField] [SoundGroup]
        private string emissionSE = "";

        private InternalTimer intervalTimer;
        private InternalTimer durationTimer;

        /// <summary>
        /// Holds only the pending finish-animation subscription, so each StartSplash or StopSplash
        /// cancels the previous one before it can pause emission.
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        private ManuallySoundPlayer soundPlayer = new ManuallySoundPlayer();

        public void Restart()
        {
            intervalTimer.Start(interval);
        }

        public void Stop()
        {
            intervalTimer.Stop();
            durationTimer.Stop();

            StopSplash();
        }

        private void Awake()
        {
            intervalTimer = new InternalTimer(this);
            durationTimer = new InternalTimer(this);
        }

        private void Start()
        {
            //エミッションを停止状態から再生状態にするまでに実行されるため、実行順関係なく可能らしい。
            emissionController.Pause();
            water.SetActive(false);

            Observable.Timer(TimeSpan.FromSeconds(delay))
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    intervalTimer.Start(interval);
                });

            intervalTimer.OnFinished.TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    StartSplash();
                    durationTimer.Start(duration);
                });

            durationTimer.OnFinished.TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    StopSplash();
                    intervalTimer.Start(interval);
                });

            triggerEvent.OnEnter.TakeUntilDestroy(this)
                .Subscribe(other =>
                {
                    if (other.gameObject.TryGetComponent<IDamageApplicable>(out var applicable))
                    {
                        var force = knockbackForce.GetNockbackForce(transform.position, other.transform.position);
                        // Knockback is computed from this geyser's position toward the target's,
                        // and the layers limit the damage to players, enemies and snowballs.
                        var damage = new AddForceDamage(damageAmount, force, DamageLayer.Player | DamageLayer.Enemy | DamageLayer.SnowBall);
                        damage.Duration = knockbackForce.Duration;
                        damage.SetDamageSource(DamageSource.Gimmick);
                        applicable.ApplyDamage(damage);
                    }
                });

            eventReciever.OnTextRecieved.TakeUntilDestroy(this)
                .Where(eventName => eventName == "StartEmission")
                .Subscribe(_ =>
                {
                    soundPlayer.Play(emissionSE);
                });
        }

        private void StartSplash()
        {
            // Clearing first keeps a still-running finish animation from pausing emission right
            // after it resumes.
            disposables.Clear();

            water.SetActive(true);
            emissionController.Resume();
            animancer.Play(startClip);
        }

        private void StopSplash()
        {
            disposables.Clear();
            soundPlayer.Stop();
            // Emission pauses only when the observable from playing finishClip emits, so particles
            // continue through the closing animation.
            animancer.PlayAsObservable(finishClip)
                .Subscribe(_ => emissionController.Pause())
                .AddTo(disposables);
        }

        private void OnDestroy()
        {
            soundPlayer.Stop();
            disposables.Dispose();
        }
    }
}
