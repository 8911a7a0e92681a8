/*
 * Player tuning values kept in a ScriptableObject asset, created from the asset menu and edited in
 * the Inspector. Each value sits in a private serialized field with a code default and is read
 * through a matching get-only property, so values change in the asset rather than in running code.
 * The fields cover hit points per difficulty, movement, jumping, aiming, kicks, ice shots, steps,
 * hit stops, ice floors and warps. Code that needs to react when values are applied subscribes to
 * OnApplied, which emits each time ApplyParams pushes into the private subject.
 */
using System;
using Cinemachine.Utility;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/Player/Parameters")]
    public class PlayerSettingsRaw : ScriptableObject
    {
        /// <summary>
        /// Exposes the subject only as IObservable&lt;Unit&gt;, so subscribers can listen but
        /// cannot push events themselves; the Unit carries no data, only the fact that an apply
        /// happened.
        /// </summary>
        public IObservable<Unit> OnApplied => onApplied;
        
        /// <summary>
        /// Easy defaults to 6, twice the 3 used for Normal and Hard; the asset may override all
        /// three.
        /// </summary>
        [SerializeField, Header("ベースHP（Easy）")]
        private int baseHpEasy = 6;
        
        [SerializeField, Header("ベースHP（Normal）")]
        private int baseHpNormal = 3;
        
        [SerializeField, Header("ベースHP（Hard）")]
        private int baseHpHard = 3;
        
        [SerializeField, Header("移動速度")]
        private float moveSpeed = 8.0F;
        
        [SerializeField, Header("移動速度変化の滑らかさ")]
        private float stableMovementSharpness = 15F;
        
        [SerializeField, Header("回転速度変化の滑らかさ")]
        private float orientationSharpness = 10F;
        
        /// <summary>
        /// No code default is given, so the curve's keys come only from the asset, and JumpCurve
        /// returns whatever is serialized.
        /// </summary>
        [SerializeField, Header("ジャンプカーブ")]
        private AnimationCurve jumpCurve;
        
        /// <summary>
        /// Read with jumpDuration, per the headers, the jump reaches a height of 3 in 0.3 by
        /// default.
        /// </summary>
        [SerializeField, Header("ジャンプ高さ")]
        private float jumpHeight = 3F;
        
        [SerializeField, Header("ジャンプ最大到達点までの時間")]
        private float jumpDuration = 0.3F;
        
        /// <summary>
        /// Per its header, a new jump inside this window (1 by default) counts as a consecutive
        /// jump.
        /// </summary>
        [SerializeField, Header("連続ジャンプとみなす時間")]
        private float jumpContinueTime = 1F;
        
        [SerializeField, Header("空中での加速速度")]
        private float airAccelerationSpeed = 2F;
        
        [SerializeField, Header("重力係数")]
        private float gravityMultiplier = 3.5F;
        
        /// <summary>
        /// The damage invincibility default of 3 matches the post-warp value further down, while a
        /// step grants only 0.2.
        /// </summary>
        [SerializeField, Header("ダメージ後の無敵時間")]
        private float invincibleTimeOnDamage = 3F;

        [SerializeField, Header("エイムマーカーの移動速度")]
        private float aimMarkerSpeed = 33F;
        
        /// <summary>
        /// Per its header, the marker's distance when aiming starts; its default of 10 equals the
        /// default markerMovableRangeMax.
        /// </summary>
        [SerializeField, Header("エイム開始時のマーカー距離")]
        private float markerDistanceOnStartAim = 10F;
        
        /// <summary>
        /// This field and the two below carry no Header, so the Inspector labels them by field
        /// name; the min and max defaults span 1 to 10.
        /// </summary>
        [SerializeField]
        private float markerPointAboveGround = 10F;
        
        [SerializeField]
        private float markerMovableRangeMin = 1F;
        
        [SerializeField]
        private float markerMovableRangeMax = 10F;
        
        [SerializeField, Header("キック力")]
        private float kickForce = 50F;
        
        /// <summary>
        /// Per the headers, drill-kick knockback is split into a horizontal XZ part and a vertical
        /// Y part, both 5 by default, so each can be tuned on its own.
        /// </summary>
        [SerializeField, Header("ドリルキック時の吹っ飛ばし力（XZ軸）")]
        private float horizontalDrillKickForce = 5F;
        
        [SerializeField, Header("ドリルキック時の吹っ飛ばし力（Y軸）")]
        private float verticalDrillKickForce = 5F;
        
        [SerializeField, Header("ドリルキック中の移動スピード")]
        private float drillKickMoveSpeed = 10F;
        
        [SerializeField, Header("ドリルキック中の落下スピード")]
        private float drillKickDropSpeed = 10F;
        
        [SerializeField, Header("ドリルキック中のプレイヤー傾き")]
        private float drillKickTilt = 30F;
        
        /// <summary>
        /// Each hit-stop group (drill kick, burst, backflip) is a switch plus a duration and a
        /// scale; the duration and scale getters do not consult the switch and return their values
        /// even when it is off.
        /// </summary>
        [SerializeField, Header("ドリルキックのヒットストップ有無")]
        private bool isEnableHitStopOnDrillKick = true;
        
        [SerializeField, Header("ドリルキックのヒットストップ時間")]
        private float hitStopDurationOnDrillKick = 0.1F;
        
        /// <summary>
        /// Drill kick defaults to a shorter stop, 0.1 at scale 0.15, against 0.25 and 0.25 for both
        /// burst and backflip.
        /// </summary>
        [SerializeField, Header("ドリルキックのヒットストップスケール")]
        private float hitStopScaleOnDrillKick = 0.15F;
        
        /// <summary>
        /// The default vector (0, 1, 10) points mostly along Z with a small upward Y part.
        /// </summary>
        [SerializeField, Header("氷弾の発射ベクトル")]
        private Vector3 iceLaunchForce = new Vector3(0, 1, 10);
        
        [SerializeField, Header("氷弾の発射インターバル")]
        private float iceShotInterval = 0.16F;
        
        /// <summary>
        /// Per the per-bullet headers, refilling from 0 to the default maximum of 10 takes 10 × 1 =
        /// 10 normally and 10 × 0.5 = 5 while charging.
        /// </summary>
        [SerializeField, Header("氷弾の最大残弾数")]
        private int iceShotBulletMax = 10;
        
        [SerializeField, Header("氷弾の回復速度[通常時]/1玉")]
        private float iceShotRechargeInterval = 1F;
        
        [SerializeField, Header("氷弾の回復速度[チャージ時]/1玉")]
        private float iceShotRechargeIntervalOnCharge = 0.5F;
        
        /// <summary>
        /// Lock-on is off by default because isEnableIceShotLockOn has no initializer and so starts
        /// false, yet the radius of 6 and angle of 60 are still returned by their getters.
        /// </summary>
        [SerializeField, Header("氷弾のロックオン距離")]
        private float iceShotLockOnRadius = 6F;
        
        [SerializeField, Header("氷弾のロックオン角度")]
        private float iceShotLockOnDegree = 60F;

        [SerializeField, Header("氷弾のロックオンの有無")]
        private bool isEnableIceShotLockOn;
        
        /// <summary>
        /// The launch angle range defaults to -15 to -5, both negative, and the paired power range
        /// runs from 7 to 35. Nothing here checks that each minimum stays at or below its maximum.
        /// </summary>
        [SerializeField, Header("氷弾の発射角度範囲（最小）")]
        private float iceShotLaunchAngleMin = -15F;
        
        [SerializeField, Header("氷弾の発射角度範囲（最大）")]
        private float iceShotLaunchAngleMax = -5F;
        
        [SerializeField, Header("氷弾の発射力範囲（最小）")]
        private float iceShotPowerMin = 7F;
        
        [SerializeField, Header("氷弾の発射力範囲（最大）")]
        private float iceShotPowerMax = 35F;

        /// <summary>
        /// Per the headers, a step covers stepDistance (3) over stepDuration (0.5), shaped by
        /// stepCurve, which, like the other curves, has no code default.
        /// </summary>
        [SerializeField, Header("アイスステップ距離")]
        private float stepDistance = 3F;

        [SerializeField, Header("アイスステップ移動カーブ")]
        private AnimationCurve stepCurve;
        
        [SerializeField, Header("アイスステップ時間")]
        private float stepDuration = 0.5F;
        
        /// <summary>
        /// The default 0.2 of invincibility is shorter than the default 0.5 step duration.
        /// </summary>
        [SerializeField, Header("アイスステップ押下時の無敵時間")]
        private float invincibleTimeOnStep = 0.2F;

        /// <summary>
        /// A float, so a fractional gauge cost per placed trap is allowed; the default is 2.
        /// </summary>
        [SerializeField, Header("氷の罠設置時の雪玉ゲージ消費")]
        private float gaugeConsumeAmountOnSpawnTrap = 2F;

        [SerializeField, Header("雪玉バースト時のヒットストップ有無")]
        private bool isEnableHitStopOnBurst = true;
        
        [SerializeField, Header("雪玉バースト時のヒットストップ時間")]
        private float hitStopDurationOnBurst = 0.25F;
        
        [SerializeField, Header("雪玉バースト時のヒットストップスケール")]
        private float hitStopScaleOnBurst = 0.25F;

        [SerializeField, Header("バックフリップ時のヒットストップ有無")]
        private bool isEnableHitStopOnBackFlip = true;
        
        [SerializeField, Header("バックフリップ時のヒットストップ時間")]
        private float hitStopDurationOnBackFlip = 0.25F;
        
        [SerializeField, Header("バックフリップ時のヒットストップスケール")]
        private float hitStopScaleOnBackFlip = 0.25F;

        /// <summary>
        /// Both turning curves lack a code default; per the headers, they set how long a turn takes
        /// while dribbling or during a drill kick.
        /// </summary>
        [SerializeField, Header("旋回にかかる時間（ドリブル時）")]
        private AnimationCurve rotationSmoothCurveOnDribble;
        
        [SerializeField, Header("旋回にかかる時間（ドリルキック時）")]
        private AnimationCurve rotationSmoothCurveOnDrillKick;
        
        /// <summary>
        /// Per its header, a multiplier on moveSpeed: with the defaults, 8 × 1.5 = 12 on an ice
        /// floor.
        /// </summary>
        [SerializeField, Header("氷の床上での移動速度倍率")]
        private float moveSpeedMultiplierOnIce = 1.5F;
        
        /// <summary>
        /// The ice sharpness defaults of 2 and 5 are lower than the normal 15 and 10.
        /// </summary>
        [SerializeField, Header("氷の床上での移動速度変化の滑らかさ")]
        private float stableMovementSharpnessOnIce = 2F;
        
        [SerializeField, Header("氷の床上での回転の滑らかさ")]
        private float orientationSharpnessOnIce = 5F;
        
        [SerializeField, Header("ワープ速度")]
        private float warpSpeed = 50F;
        
        /// <summary>
        /// Per its header, the time spent outside the camera range before a forced warp, 5 by
        /// default; invincibleTimeOnWarp then adds 3 after the warp.
        /// </summary>
        [SerializeField, Header("強制ワープ対象になるカメラ範囲外滞在時間")]
        private float warpExecuteTime = 5F;

        [SerializeField, Header("ワープ後の無敵時間")]
        private float invincibleTimeOnWarp = 3F;
        
        /// <summary>
        /// Get-only pass-throughs that return the serialized values unchanged, with no clamping and
        /// no difficulty selection, so choosing between BaseHpEasy, BaseHpNormal and BaseHpHard is
        /// left to the caller.
        /// </summary>
        public int BaseHpEasy => baseHpEasy;
        public int BaseHpNormal => baseHpNormal;
        public int BaseHpHard => baseHpHard;
        public float MoveSpeed => moveSpeed;
        public float StableMovementSharpness => stableMovementSharpness;
        public float OrientationSharpness => orientationSharpness;
        public AnimationCurve RotationSmoothCurveOnDrillKick => rotationSmoothCurveOnDrillKick;
        public AnimationCurve RotationSmoothCurveOnDribble => rotationSmoothCurveOnDribble;
        public AnimationCurve JumpCurve => jumpCurve;
        public float JumpHeight => jumpHeight;
        public float JumpDuration => jumpDuration;
        public float JumpContinueTime => jumpContinueTime;
        public float AirAccelerationSpeed => airAccelerationSpeed;
        public float GravityMultiplier => gravityMultiplier;
        public Vector3 IceLaunchForce => iceLaunchForce;
        public float IceShotInterval => iceShotInterval;
        /// <summary>
        /// Reads iceShotBulletMax; the property keeps the spelling IcecShotBulletMax.
        /// </summary>
        public int IcecShotBulletMax => iceShotBulletMax;
        public float IceShotRechargeInterval => iceShotRechargeInterval;
        public float IceShotRechargeIntervalOnCharge => iceShotRechargeIntervalOnCharge;
        public bool IsEnableIceShotLockOn => isEnableIceShotLockOn;
        public float IceShotLockOnRadius => iceShotLockOnRadius;
        public float IceShotLockOnDegree => iceShotLockOnDegree;
        public float IceShotLaunchAngleMin => iceShotLaunchAngleMin;
        public float IceShotLaunchAngleMax => iceShotLaunchAngleMax;
        public float IceShotPowerMin => iceShotPowerMin;
        public float IceShotPowerMax => iceShotPowerMax;
        public float InvincibleTimeOnDamage => invincibleTimeOnDamage;
        public float KickForce => kickForce;
        public float HorizontalDrillKickForce => horizontalDrillKickForce;
        public float VerticalDrillKickForce => verticalDrillKickForce;
        public float DrillKickMoveSpeed => drillKickMoveSpeed;
        public float DrillKickDropSpeed => drillKickDropSpeed;
        public float DrillKickTilt => drillKickTilt;
        public bool IsEnableHitStopOnDrillKick => isEnableHitStopOnDrillKick;
        public float HitStopDurationOnDrillKick => hitStopDurationOnDrillKick;
        public float HitStopScaleOnDrillKick => hitStopScaleOnDrillKick;
        public float AimMarkerSpeed => aimMarkerSpeed;
        public float StepDistance => stepDistance;
        public AnimationCurve StepCurve => stepCurve;
        public float StepDuration => stepDuration;
        public float InvincibleTimeOnStep => invincibleTimeOnStep;
        public float GaugeConsumeAmountOnSpawnTrap => gaugeConsumeAmountOnSpawnTrap;
        public bool IsEnableHitStopOnBurst => isEnableHitStopOnBurst;
        public float HitStopDurationOnBurst => hitStopDurationOnBurst;
        public float HitStopScaleOnBurst => hitStopScaleOnBurst;
        public bool IsEnableHitStopOnBackFlip => isEnableHitStopOnBackFlip;
        public float HitStopDurationOnBackFlip => hitStopDurationOnBackFlip;
        public float HitStopScaleOnBackFlip => hitStopScaleOnBackFlip;
        public float MoveSpeedMultiplierOnIce => moveSpeedMultiplierOnIce;
        public float StableMovementSharpnessOnIce => stableMovementSharpnessOnIce;
        public float OrientationSharpnessOnIce => orientationSharpnessOnIce;
        public float MarkerDistanceOnStartAim => markerDistanceOnStartAim;
        public float MarkerPointAboveGround => markerPointAboveGround;
        public float MarkerMovableRangeMin => markerMovableRangeMin;
        public float MarkerMovableRangeMax => markerMovableRangeMax;
        public float WarpSpeed => warpSpeed;
        public float WarpExecuteTime => warpExecuteTime;
        public float InvincibleTimeOnWarp => invincibleTimeOnWarp;
        
        /// <summary>
        /// Readonly and not marked SerializeField, so Unity does not serialize it; it is created
        /// with each asset instance.
        /// </summary>
        private readonly Subject<Unit> onApplied = new Subject<Unit>();
        /// <summary>
        /// Each call emits one Unit.Default to every current OnApplied subscriber; a Subject keeps
        /// no last value, so anyone who subscribes later gets no replay.
        /// </summary>
        private void ApplyParams() => onApplied.OnNext(Unit.Default);
    }
}
