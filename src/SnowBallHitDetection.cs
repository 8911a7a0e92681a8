/*
 * Handles a blown-off ball touching things. The hit trigger is on only while the ball is blown
 * off, with a separate radius for upper kicks. Each trigger contact with a damageable object deals
 * damage scaled by how many objects the ball carries and may start hit stop. It also freezes the
 * ball a little more per hit, and adds combo and breaks the ball for marked targets. Upper-kicked
 * balls touching ground or obstacle layers also fire OnExplodeTriggered for listeners.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class SnowBallHitDetection : MonoBehaviour
    {
        [SerializeField] private float upwardModifierOnHit = 10F;
        [SerializeField] private float upperKickHitRadius = 0.5f;
        [SerializeField] private SnowBall snowBall;
        [SerializeField] private SnowBallBreak breaker;
        [SerializeField] private SnowBallMovement movement;
        [SerializeField] private SphereCollider hitTrigger;
        [SerializeField] private SnowBallWrapper wrapper;
        [SerializeField] private SnowBallHitStop hitStoper;
        [SerializeField, SoundGroup] private string hitSE = "";
        [SerializeField] private SnowBallConditionContainer conditionContainer;

        [Inject] private ISnowBallParameters parameters;
        [Inject] private IHitComboUpdater comboUpdater;
        
        private float defaultHitRadius;

        private readonly Subject<Unit> onExplodeTriggered = new Subject<Unit>();

        private SnowBallCondition Condition => conditionContainer.Condition;
        
        public IObservable<Unit> OnExplodeTriggered => onExplodeTriggered;
        public float            UpperKickHitRadius => upperKickHitRadius;
        
        void Start()
        {
            // The inspector radius is cached before the state subscription changes it, so later
            // blow-offs can return to it.
            defaultHitRadius = hitTrigger.radius;
            // Disabled at start so an unkicked ball detects nothing until it is blown off.
            hitTrigger.enabled = false;

            Condition.ObserveEveryValueChanged(x => x.IsOnBrowOff)
                     .TakeUntilDestroy(this)
                     .Subscribe(value =>
                     {
                         // Each time the blow-off flag changes, the radius is chosen by upper kick
                         // versus any other state.
                         var radius = Condition.MoveState == SnowBallMovementState.UpperBrowOff
                                          ? upperKickHitRadius
                                          : defaultHitRadius;

                         hitTrigger.radius = radius;
                         hitTrigger.enabled = value;
                     });

            // 何かにぶつかった時
            this.OnTriggerEnterAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe(other =>
                {
                    DetectBallHitDamage(other);
                });

            LayerMask breakLayer  = 1 << LayerMask.NameToLayer("Ground");
            breakLayer |= 1 << LayerMask.NameToLayer("Obstacle");
            breakLayer |= 1 << LayerMask.NameToLayer("IgnorePenetrationBallOnly");

            // 加速中に壁か障害物にぶつかった時
            this.OnTriggerEnterAsObservable()
                .TakeUntilDestroy(this)
                .Where(_     => Condition.MoveState == SnowBallMovementState.UpperBrowOff)
                .Where(other => breakLayer.Includes(other.gameObject.layer))
                .Subscribe(other =>
                {
                    // 一応障害物とか床にぶつかった時もエフェクトなどを流したいからコールバックつくっとくか
                    onExplodeTriggered.OnNext(Unit.Default);
                });
        }

        private void DetectBallHitDamage(Collider other)
        {
            if (!other.gameObject.TryGetComponent<IDamageApplicable>(out var damageApplicable))
                return;

            // Damage is the carried count squared and halved, rounded up: 3 objects give ceil(4.5)
            // = 5, 1 gives 1, none gives 0.
            var damageAmount = Mathf.CeilToInt(Mathf.Pow(wrapper.Wrapables.Count, 2) /2);

            var upwardModifier = movement.Velocity;
            // Keeps the ball's horizontal velocity but replaces its vertical part with the fixed
            // upward value.
            upwardModifier.y = upwardModifierOnHit;

            const DamageLayer target = DamageLayer.Obstacle | DamageLayer.Player | DamageLayer.Enemy;
            var damage = new BallDetectDamage(snowBall, damageAmount, upwardModifier, target);
            damage.SetDamageOwner(Condition.DamageOwner);
            
            var result = damageApplicable.ApplyDamage(damage);

            if (!result.IsHit)
                return;

            if (result.IsHitStop)
                hitStoper.HitStop();

            MasterAudio.PlaySound3DAtVector3AndForget(hitSE, transform.position);

            // 衝突したオブジェクトが敵かどうかなどを判定したい
            if (!other.gameObject.TryGetComponent<SnowBallDetectTarget>(out var detect))
                return;

            var damageCount    = Condition.DamageHitCount;
            // The curve is read at the hit count before it is incremented, so the first hit uses
            // the value at 0.
            var freezeNum      = SnowBallCondition.HpMax * parameters.AddFreezeAmountCurvePerHit.Evaluate(damageCount);

            // 当たって凍結する処理
            Condition.Health.Add(freezeNum);
            Condition.IncrementDamageHitCount();

            // Checked before the break below, so the hit that breaks the ball can still add combo
            // unless the ball was already broken.
            if (detect.IsAddComboOnHit && Condition.IsComboAchieved() && !breaker.IsBroken())
                comboUpdater.AddCombo();

            // 破壊する
            if (detect.IsBreakBallOnHit)
                breaker.Break(1);
        }
    }
}
