/*
 * Serves as the snow ball's front object. It exposes its component parts and the shared condition,
 * forwards hold and kick requests, and wires up in Start how health, damage, kicks, explosion
 * triggers and area exits lead to melting, breaking or bursting. Health reaching zero melts the
 * ball during free movement or play. During brow-off it instead starts a forced-break timer, which
 * Update cancels if health rises above zero. Collisions add the remaining break paths, and
 * OnDestroy clears FieldObject and signals OnConnectionBroken.
 */
using System;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class SnowBall : MonoBehaviour, IAimable, IHoldable, IFieldObject, IKickable
    {
        [SerializeField] private SnowBallHold holdable;
        [SerializeField] private SnowBallWrapper wrapper;
        [SerializeField] private SnowBallMovement movement;
        [SerializeField] private SnowBallPlayable playable;
        [SerializeField] private SnowBallExploder exploder;
        [SerializeField] private SnowBallHitDetection hitDetection;
        [SerializeField] private DamageReciever damageReciever;
        [SerializeField] private SnowBallBreak snowBallBreak;
        [SerializeField] private SphereCollider sphereCollider;
        [SerializeField] private SnowBallAccelerator accelerator;
        [SerializeField] private WithinAreaObserver withinAreaObserver;
        [SerializeField] private SnowBallSizeApplyer sizeApplyer;

        [SerializeField] private SnowBallConditionContainer conditionContainer;

        private int BallBreakDamage => 1;
        [Inject] private ISnowBallParameters parameters;

        [SerializeField, SoundGroup] private string completedSE = "";
        [SerializeField, SoundGroup] private string wallHitSE = "";

        private readonly Subject<Unit> onConnectionBroken = new();

        // 経過時間による強制ブレイク 
        private InternalTimer forceBreakTimer;

        public SnowBallCondition Condition => conditionContainer.Condition;
        public SnowBallWrapper Wrapper => wrapper;
        public SnowBallPlayable Playable => playable;
        public SnowBallBreak Breaker => snowBallBreak;

        public SnowBallMovement Movement => movement;
        public SnowBallAccelerator Accelerator => accelerator;
        public SnowBallSizeApplyer Scaler => sizeApplyer;
        public IObservable<Unit> OnConnectionBroken => onConnectionBroken;
        public Vector3 HoldOffset => holdable.HoldOffset;

        public float Radius => Condition.Radius;
        public float AimRadius => hitDetection.UpperKickHitRadius * Condition.Size;
        public float DamageCircleRadius => exploder.ExplosionRadius * Condition.Size;
        public Collider Collider => sphereCollider;
        public Vector3 Gravity => parameters.Gravity;

        /// <summary>
        /// Kickable only while not broken, not held, and not in the UpperBrowOff movement state.
        /// </summary>
        public bool IsKickable => !Condition.IsBroken && !holdable.IsOnHolded
            && Condition.MoveState != SnowBallMovementState.UpperBrowOff;

        public int AdditionalKickedCount => Condition.AdditionalKickedCount;

        public GameObject FieldObject { get; private set; }

        public bool CanHold() => holdable.CanHold();

        public void Hold(IHolder holder = null) => holdable.Hold(holder);

        public void Unhold() => holdable.Unhold();

        public void Kick(Vector3 force)
        {
            movement.ForwardKick(force);
            Condition.AddKickedCount();
        }

        public void AimKick(Vector3 force)
        {
            // Same effect as Kick: a forward kick that also raises the kicked count.
            movement.ForwardKick(force);
            Condition.AddKickedCount();
        }

        public void UpperKick(Vector3 force)
        {
            movement.UpperKick(force);
            Condition.AddKickedCount();
        }

        private void Awake()
        {
            // Built here because the timer is constructed with this component, which a field
            // initializer cannot reference.
            forceBreakTimer = new InternalTimer(this);
            FieldObject = gameObject;
        }

        private void Start()
        {
            // HP starts full at the shared maximum, and the base melting rate is set before any
            // subscription runs.
            Condition.Health.SetHpMax(SnowBallCondition.HpMax);
            Condition.Health.SetHp(SnowBallCondition.HpMax);
            Condition.SetMeltingRate(parameters.MeltingRatePerSeconds);

            // Pairwise needs two values, so the first HP emission only seeds it. The state filter
            // runs before Pairwise, so each pair holds the last two HP values seen during free
            // move or play. Melting starts only on a drop to zero or below, for example from 2 to
            // 0, and not on a value that was already at or below zero.
            Condition.Health.Hp
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(_ => Condition.IsOnFreeMove || Condition.IsOnPlayable)
                .Pairwise()
                .Where(pair => pair.Current <= 0)
                .Where(pair => pair.Current < pair.Previous)
                .Subscribe(_ => snowBallBreak.Melt(true));

            // During brow-off, the same kind of drop starts the forced-break countdown instead of
            // melting at once.
            Condition.Health.Hp
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(_ => Condition.IsOnBrowOff)
                .Pairwise()
                .Where(pair => pair.Current <= 0)
                .Where(pair => pair.Current < pair.Previous)
                .Subscribe(_ => forceBreakTimer.Start(parameters.ForceBreakTime));

            // 滑り後に溶けるロジック 
            movement.OnKicked
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // 滑っている間に溶ける
                    Condition.SetMeltingRate(parameters.KickMeltingRatePerSeconds);
                });

            // The countdown ends in a break with one damage; Update stops it first whenever HP is
            // above zero.
            forceBreakTimer.OnFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ => snowBallBreak.Break(BallBreakDamage));

            damageReciever.OnRecieved
                .TakeUntilDestroy(this)
                .Subscribe(recievedDamage =>
                {
                    var damage = recievedDamage.Damage;
                    // Any positive damage breaks the ball with zero damage and skips the force
                    // handling below.
                    if (damage.Amount > 0)
                    {
                        snowBallBreak.Break(0);
                        return;
                    }

                    // 追加の力を加える 
                    if (damage is AddForceDamage addForceDamage)
                    {
                        // A push of this kind also reports the connection as broken.
                        onConnectionBroken.OnNext(Unit.Default);

                        var force = addForceDamage.Force;
                        // Adds one fixed step of friction loss along the push. With a 10-unit
                        // force, friction 0.5, gravity 9.81 and a 0.02 step, the length becomes
                        // about 10.098.
                        force += force.normalized * parameters.DefaultFriction * Gravity.magnitude * Time.fixedDeltaTime;
                        movement.AddForce(force, ForceMode.VelocityChange);
                    }
                });

            // Explosion triggers from hit detection are ignored once the ball is broken.
            hitDetection.OnExplodeTriggered
                .TakeUntilDestroy(this)
                .Where(_ => !Condition.IsBroken)
                .Subscribe(_ =>
                {
                    exploder.BurstExplosion(BallBreakDamage);
                });

            // Leaving the area melts the ball with false, where HP loss passes true.
            withinAreaObserver.OnExit
                .TakeUntilDestroy(this)
                .Subscribe(_ => snowBallBreak.Melt(false));

            MasterAudio.PlaySoundAndForget(completedSE);
        }

        private void Update()
        {
            // Cancels a running forced break as soon as HP is above zero again.
            if (forceBreakTimer.IsActive && Condition.Hp.Value > 0)
            {
                forceBreakTimer.Stop();
            }
        }

        private void OnCollisionEnter(Collision other)
        {
            // Non-ground hits during brow-off are recorded and play a sound, and can still fall
            // through to the break checks below.
            if (Condition.IsOnBrowOff && other.gameObject.layer != LayerMask.NameToLayer("Ground"))
            {
                Condition.SetIsHitObstacle(true);
                MasterAudio.PlaySound3DAtVector3AndForget(wallHitSE, transform.position);
            }

            // ヒット時に壊れる状態なら、地面以外に当たった時点で壊す
            if (Condition.IsBreakOnHit && other.gameObject.layer != LayerMask.NameToLayer("Ground"))
            {
                snowBallBreak.Break(BallBreakDamage);
                return;
            }

            // With no HP left, any collision that reaches here ends the ball: a burst if its burst
            // condition asks for one, otherwise a break with one damage.
            if (Condition.Hp.Value <= 0)
            {
                if (Condition.BurstCondition.IsBurstOnBreak)
                {
                    exploder.BurstExplosion(BallBreakDamage);
                    return;
                }

                snowBallBreak.Break(BallBreakDamage);
            }
        }

        private void OnDestroy()
        {
            FieldObject = null;
            // Also signalled on destroy, so listeners hear of the lost connection even without a
            // push.
            onConnectionBroken.OnNext(Unit.Default);
        }
    }
}
