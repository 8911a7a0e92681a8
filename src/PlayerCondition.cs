/*
 * Holds one player's ID, leader flag, health and invincibility, and exposes them through several
 * interfaces for reading and for setting. IsInvincible is true when either the settings flag or a
 * runtime flag is set. SetInvincible raises the runtime flag and invincibleTimer's finish lowers
 * it, so Initialize must subscribe first, Tick must advance the timer every frame, and Dispose
 * releases the subscription. ResetHealth refills health from the parameters' MaxHp.
 */
using System;
using UniRx;
using Zenject;
namespace Gardador.SBW
{
    public class PlayerCondition : IPlayerConditionSetter, IPlayerCondition, IPlayerID, IInitializable, ITickable, IDisposable
    {
        public int ID { get; private set; }
        public bool IsLeader { get; private set; }
        public IntHealth Health { get; private set; } = new IntHealth();
        public IReadOnlyReactiveProperty<int> Hp => Health.Hp;
        public int MaxHp => Health.HpMax;
        public bool IsHpFull => Hp.Value >= MaxHp;

        public bool IsInvincible => settings.IsInvincible || isInvincible;
        public bool IsDead => Health.Hp.Value <= 0;
        /// <summary>
        /// Each access builds a new chain. It emits when Hp changes to a non-positive value, so a
        /// later change to a different non-positive value would emit again.
        /// </summary>
        public IObservable<Unit> OnDead => Health.Hp.DistinctUntilChanged().Where(_ => IsDead).AsUnitObservable();

        private IPlayerSettings settings;
        private IPlayerParameters parameters;

        private bool isInvincible;

        private readonly InternalTimer invincibleTimer = new InternalTimer();

        private readonly CompositeDisposable disposables = new CompositeDisposable();

        [Inject]
        public PlayerCondition(IPlayerSettings settings, IPlayerParameters parameters)
        {
            this.settings = settings;
            this.parameters = parameters;
        }

        public void Initialize()
        {
            invincibleTimer.OnFinished
                .Subscribe(_ => SetInvincible(false))
                .AddTo(disposables);
        }

        public void Tick()
        {
            invincibleTimer.Update();
        }

        public void SetID(int id)
        {
            ID = id;
        }

        public void SetInvincible(bool value)
        {
            isInvincible = value;
        }

        public void SetInvincible(float duration)
        {
            // A shorter request never cuts a running period short. With 1.5 s remaining, a 1.0 s
            // call is ignored, while a 2.0 s call restarts the timer at 2.0 s.
            if (isInvincible && duration < invincibleTimer.SecondsRemaining.Value) return;

            SetInvincible(true);
            invincibleTimer.Start(duration);
        }

        public void ResetHealth()
        {
            Health.SetHpMax(parameters.MaxHp);
            Health.SetHp(parameters.MaxHp);
        }

        public void ResetInvincible()
        {
            // Unlike the timed path, this clears the runtime flag at once. IsInvincible still
            // stays true if the settings flag is set.
            invincibleTimer.Stop();
            isInvincible = false;
        }

        public void SetIsLeader(bool value)
        {
            IsLeader = value;
        }

        public void Dispose()
        {
            disposables.Dispose();
        }
    }
}
