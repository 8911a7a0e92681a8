/*
 * Keeps the runtime copy of the player tuning values. The constructor copies every value from the
 * raw settings object, and after Initialize each OnApplied emission copies them again. Four
 * setters let other code change invincibility, kick force, magazine size and recharge interval
 * between those copies. A reapply overwrites the kick force, magazine size and recharge interval
 * with the raw values. IsInvincible is not part of the copy and keeps whatever was last set. All
 * properties have private setters, so only this class changes them.
 */
using UnityEngine;
using Zenject;
using System;
using UniRx;

namespace Gardador.SBW
{
    public class PlayerSettings : IPlayerSettingsSetter, IPlayerSettings, IInitializable
    {
        /// <summary>
        /// Source of every copied value; it is kept so ResetSettings can read it again on each
        /// OnApplied.
        /// </summary>
        private PlayerSettingsRaw settings;

        /// <summary>
        /// These three are set only by ResetSettings; nothing in this class chooses among them by
        /// difficulty.
        /// </summary>
        public int BaseHpEasy { get; private set; }
        public int BaseHpNormal { get; private set; }
        public int BaseHpHard { get; private set; }
        public float MoveSpeed { get; private set; }
        public float StableMovementSharpness { get; private set; }
        public float OrientationSharpness { get; private set; }
        /// <summary>
        /// AnimationCurve is a class, so these curves and StepCurve share the raw settings' curve
        /// instances rather than holding copies; editing a key through either side changes both.
        /// </summary>
        public AnimationCurve RotationSmoothCurveOnDrillKick { get; private set; }
        public AnimationCurve RotationSmoothCurveOnDribble { get; private set; }
        public AnimationCurve JumpCurve { get; private set; }
        public float JumpHeight { get; private set; }
        public float JumpDuration { get; private set; }
        public float JumpContinueTime { get; private set; }
        public float AirAccelerationSpeed { get; private set; }
        public float GravityMultiplier { get; private set; }
        /// <summary>
        /// Vector3 is a struct, so this property holds its own copy of the launch force.
        /// </summary>
        public Vector3 IceLaunchForce { get; private set; }
        public float IceShotInterval { get; private set; }
        /// <summary> アイスショットのマガジン装填数 </summary>
        public int IceShotBulletMax { get; private set; }
        /// <summary> 弾の装填にかかる時間 </summary>
        public float IceShotRechargeInterval { get; private set; }
        /// <summary> 弾の装填時間 補正 タメ中に撃った時 </summary>
        public float IceShotRechargeIntervalOnCharge { get; private set; }
        public bool IsEnableIceShotLockOn { get; private set; }
        public float IceShotLockOnRadius { get; private set; }
        /// <summary> カメラ正面からのロックオン補助の角度 </summary>
        public float IceShotLockOnDegree { get; private set; }
        public float IceShotLaunchAngleMin { get; private set; }
        public float IceShotLaunchAngleMax { get; private set; }
        public float IceShotPowerMin { get; private set; }
        public float IceShotPowerMax { get; private set; }
        public float InvincibleTimeOnDamage { get; private set; }
        public float KickForce { get; private set; }
        public float HorizontalDrillKickForce { get; private set; }
        public float VerticalDrillKickForce { get; private set; }
        public float DrillKickMoveSpeed { get; private set; }
        public float DrillKickDropSpeed { get; private set; }
        public float DrillKickTilt { get; private set; }
        public float AimMarkerSpeed { get; private set; }
        /// <summary>
        /// Not read from the raw settings: it starts false and changes only through
        /// SetIsInvincible.
        /// </summary>
        public bool IsInvincible { get; private set; }
        public float StepDistance { get; private set; }
        public AnimationCurve StepCurve { get; private set; }
        public float StepDuration { get; private set; }
        public float InvincibleTimeOnStep { get; private set; }
        public float GaugeConsumeAmountOnSpawnTrap { get; private set; }
        public float MoveSpeedMultiplierOnIce { get; private set; }
        public float StableMovementSharpnessOnIce { get; private set; }
        public float OrientationSharpnessOnIce { get; private set; }
        public bool IsEnableHitStopOnDrillKick { get; private set; }
        public float HitStopDurationOnDrillKick { get; private set; }
        public float HitStopScaleOnDrillKick { get; private set; }
        public bool IsEnableHitStopOnBurst { get; private set; }
        public float HitStopDurationOnBurst { get; private set; }
        public float HitStopScaleOnBurst { get; private set; }
        public bool IsEnableHitStopOnBackFlip { get; private set; }
        public float HitStopDurationOnBackFlip { get; private set; }
        public float HitStopScaleOnBackFlip { get; private set; }
        public float MarkerDistanceOnStartAim { get; private set; }
        public float MarkerPointAboveGround { get; private set; }
        public float MarkerMovableRangeMin { get; private set; }
        public float MarkerMovableRangeMax { get; private set; }
        public float WarpSpeed { get; private set; }
        public float WarpExecuteTime { get; private set; }
        public float InvincibleTimeOnWarp { get; private set; }

        /// <summary>
        /// Copies all values at once so the properties are usable even before Zenject calls
        /// Initialize.
        /// </summary>
        public PlayerSettings(PlayerSettingsRaw settings)
        {
            this.settings = settings;
            ResetSettings();
        }

        /// <summary>
        /// Zenject calls this after construction. From then on every OnApplied emission reloads all
        /// copied values and discards earlier setter changes, except IsInvincible.
        /// </summary>
        public void Initialize()
        {
            settings.OnApplied.Subscribe(_ =>
            {
                ResetSettings();
            });
        }

        public void SetIsInvincible(bool isInvincible)
        {
            IsInvincible = isInvincible;
        }

        /// <summary>
        /// Replaces the copied KickForce until the next OnApplied; any float is kept as given.
        /// </summary>
        public void SetKickPower(float value)
        {
            KickForce = value;
        }

        /// <summary>
        /// Like SetKickPower, this setter and SetIceShotRechargeInterval replace a copied value
        /// only until the next reapply.
        /// </summary>
        public void SetIceShotBulletMax(int value)
        {
            IceShotBulletMax = value;
        }

        public void SetIceShotRechargeInterval(float value)
        {
            IceShotRechargeInterval = value;
        }

        /// <summary>
        /// Assigns each copied property from the raw settings in one pass, with no other side
        /// effects, so repeated calls on the same raw data give the same values.
        /// </summary>
        private void ResetSettings()
        {
            BaseHpEasy = settings.BaseHpEasy;
            BaseHpNormal = settings.BaseHpNormal;
            BaseHpHard = settings.BaseHpHard;
            MoveSpeed = settings.MoveSpeed;
            StableMovementSharpness = settings.StableMovementSharpness;
            OrientationSharpness = settings.OrientationSharpness;
            RotationSmoothCurveOnDrillKick = settings.RotationSmoothCurveOnDrillKick;
            RotationSmoothCurveOnDribble = settings.RotationSmoothCurveOnDribble;
            JumpCurve = settings.JumpCurve;
            JumpHeight = settings.JumpHeight;
            JumpDuration = settings.JumpDuration;
            JumpContinueTime = settings.JumpContinueTime;
            AirAccelerationSpeed = settings.AirAccelerationSpeed;
            GravityMultiplier = settings.GravityMultiplier;
            IceLaunchForce = settings.IceLaunchForce;
            IceShotInterval = settings.IceShotInterval;
            IceShotBulletMax = settings.IcecShotBulletMax;
            IceShotRechargeInterval = settings.IceShotRechargeInterval;
            IceShotRechargeIntervalOnCharge = settings.IceShotRechargeIntervalOnCharge;
            IsEnableIceShotLockOn = settings.IsEnableIceShotLockOn;
            IceShotLockOnRadius = settings.IceShotLockOnRadius;
            IceShotLockOnDegree = settings.IceShotLockOnDegree;
            IceShotLaunchAngleMin = settings.IceShotLaunchAngleMin;
            IceShotLaunchAngleMax = settings.IceShotLaunchAngleMax;
            IceShotPowerMin = settings.IceShotPowerMin;
            IceShotPowerMax = settings.IceShotPowerMax;
            InvincibleTimeOnDamage = settings.InvincibleTimeOnDamage;
            // Reloading here undoes any SetKickPower call; IceShotBulletMax and
            // IceShotRechargeInterval above are reset the same way.
            KickForce = settings.KickForce;
            HorizontalDrillKickForce = settings.HorizontalDrillKickForce;
            VerticalDrillKickForce = settings.VerticalDrillKickForce;
            DrillKickMoveSpeed = settings.DrillKickMoveSpeed;
            DrillKickDropSpeed = settings.DrillKickDropSpeed;
            DrillKickTilt = settings.DrillKickTilt;
            AimMarkerSpeed = settings.AimMarkerSpeed;
            StepDistance = settings.StepDistance;
            StepCurve = settings.StepCurve;
            StepDuration = settings.StepDuration;
            InvincibleTimeOnStep = settings.InvincibleTimeOnStep;
            GaugeConsumeAmountOnSpawnTrap = settings.GaugeConsumeAmountOnSpawnTrap;
            MoveSpeedMultiplierOnIce = settings.MoveSpeedMultiplierOnIce;
            StableMovementSharpnessOnIce = settings.StableMovementSharpnessOnIce;
            OrientationSharpnessOnIce = settings.OrientationSharpnessOnIce;
            IsEnableHitStopOnDrillKick = settings.IsEnableHitStopOnDrillKick;
            HitStopDurationOnDrillKick = settings.HitStopDurationOnDrillKick;
            HitStopScaleOnDrillKick = settings.HitStopScaleOnDrillKick;
            IsEnableHitStopOnBurst = settings.IsEnableHitStopOnBurst;
            HitStopDurationOnBurst = settings.HitStopDurationOnBurst;
            HitStopScaleOnBurst = settings.HitStopScaleOnBurst;
            IsEnableHitStopOnBackFlip = settings.IsEnableHitStopOnBackFlip;
            HitStopDurationOnBackFlip = settings.HitStopDurationOnBackFlip;
            HitStopScaleOnBackFlip = settings.HitStopScaleOnBackFlip;
            MarkerDistanceOnStartAim = settings.MarkerDistanceOnStartAim;
            MarkerPointAboveGround = settings.MarkerPointAboveGround;
            // The Min and Max pairs are copied as given, with no ordering check, so callers get
            // exactly what the raw settings hold.
            MarkerMovableRangeMin = settings.MarkerMovableRangeMin;
            MarkerMovableRangeMax = settings.MarkerMovableRangeMax;
            WarpSpeed = settings.WarpSpeed;
            WarpExecuteTime = settings.WarpExecuteTime;
            InvincibleTimeOnWarp = settings.InvincibleTimeOnWarp;
        }
    }
}
