/*
 * Combines fixed player settings, the chosen difficulty and an ability parameter set into the
 * values the player's actions read. Most getters pass a settings value straight through, and some
 * scale it by an ability multiplier or take a flag from the ability. The FlexibleParameter objects
 * hold values that other components can adjust at runtime; Reset sets their base values. The
 * constructor calls Reset, and ApplyAbility swaps in a new ability set and rebuilds those bases
 * with its multipliers. Movement and orientation sharpness and four capability flags are changed
 * only through the setter methods.
 */
using UnityEngine;
using System;
namespace Gardador.SBW
{
    public class PlayerParameters : IPlayerParametersSetter
    {
        #region IPlayerParameters
        /// <summary>
        /// Clamped to at least 1, so a negative ability bonus can never leave zero or negative HP;
        /// for example, a base of 3 with an ability Hp of -5 gives 1, not -2.
        /// </summary>
        public int MaxHp => Mathf.Max(1, GetBaseHp() + ability.Hp);
        public float MovementSharpness { get; private set; } = 0f;
        public float OrientationSharpness { get; private set; } = 0f;
        public AnimationCurve JumpCurve => settings.JumpCurve;
        public float JumpHeight => settings.JumpHeight;
        public float JumpDuration => settings.JumpDuration;
        public float JumpContinueTime => settings.JumpContinueTime;
        public float AirAccelerationSpeed => settings.AirAccelerationSpeed;
        public float GravityMultiplier => settings.GravityMultiplier;
        /// <summary>
        /// Read live on every access, so a different ability set passed to ApplyAbility takes
        /// effect at once with no cached copy to refresh.
        /// </summary>
        public float InvincibleTimeOnDamage => settings.InvincibleTimeOnDamage * ability.InvincibleTimeMultiplier;
        public FlexibleParameter MoveSpeed { get; private set; } = new FlexibleParameter();
        public FlexibleParameter BulletFreezeAmount { get; private set; } = new FlexibleParameter(); // アイス生成数
        public FlexibleParameter BulletFlyingDistanceMultiplier { get; private set; } = new FlexibleParameter();
        public FlexibleParameter GaugeDecreaseRate { get; private set; } = new FlexibleParameter();
        public AnimationCurve RotationSmoothCurveOnDribble => settings.RotationSmoothCurveOnDribble;
        public float AimMarkerSpeed => settings.AimMarkerSpeed;
        public float MarkerDistanceOnStartAim => settings.MarkerDistanceOnStartAim;
        public float MarkerPointAboveGround => settings.MarkerPointAboveGround;
        public float MarkerMovableRangeMin => settings.MarkerMovableRangeMin;
        public float MarkerMovableRangeMax => settings.MarkerMovableRangeMax;
        /// <summary>
        /// The same pattern as InvincibleTimeOnDamage: the settings value is multiplied by the
        /// current ability's multiplier each time it is read.
        /// </summary>
        public float KickForce => settings.KickForce * ability.KickForceMultiplier;

        public bool IsEnchantBurstOnKick => ability.IsExplodeAtKickedBallFinished;

        public AnimationCurve RotationSmoothCurveOnDrillKick => settings.RotationSmoothCurveOnDrillKick;
        public float HorizontalDrillKickForce => settings.HorizontalDrillKickForce;
        public float VerticalDrillKickForce => settings.VerticalDrillKickForce;
        public float DrillKickMoveSpeed => settings.DrillKickMoveSpeed;
        public float DrillKickDropSpeed => settings.DrillKickDropSpeed;
        public float DrillKickTilt => settings.DrillKickTilt;
        public bool IsEnableHitStopOnDrillKick => settings.IsEnableHitStopOnDrillKick;
        public float HitStopDurationOnDrillKick => settings.HitStopDurationOnDrillKick;
        public float HitStopScaleOnDrillKick => settings.HitStopScaleOnDrillKick;

        /// <summary>
        /// Only the z component is scaled by the flying-distance multiplier; x and y stay as in
        /// settings. A settings force of (2, 3, 10) with a multiplier Value of 1.5 gives (2, 3,
        /// 15).
        /// </summary>
        public Vector3 IceLaunchForce => Vector3.Scale(new Vector3(1f, 1f, BulletFlyingDistanceMultiplier.Value), settings.IceLaunchForce);
        public float IceShotInterval => settings.IceShotInterval * ability.IceShotIntervalMultiplier;
        public int IceShotBulletMax => settings.IceShotBulletMax;
        public float IceShotRechargeInterval => settings.IceShotRechargeInterval;

        /// <summary>
        /// Divides rather than multiplies, so a larger charge multiplier shortens the interval; an
        /// interval of 2 with a multiplier of 2 gives 1.
        /// </summary>
        public float IceShotRechargeIntervalOnCharge => settings.IceShotRechargeIntervalOnCharge / ability.GaugeChargeMultiplier;

        public bool IsEnableIceShotLockOn => settings.IsEnableIceShotLockOn;
        public float IceShotLockOnRadius => settings.IceShotLockOnRadius;
        public float IceShotLockOnDegree => settings.IceShotLockOnDegree;
        public float IceShotLaunchAngleMin => settings.IceShotLaunchAngleMin;
        public float IceShotLaunchAngleMax => settings.IceShotLaunchAngleMax;
        public float IceShotPowerMin => settings.IceShotPowerMin;
        public float IceShotPowerMax => settings.IceShotPowerMax;

        public float StepDistance => settings.StepDistance;
        public AnimationCurve StepCurve => settings.StepCurve;
        public float StepDuration => settings.StepDuration;
        public float InvincibleTimeOnStep => settings.InvincibleTimeOnStep;

        public float GaugeConsumeAmountOnSpawnTrap => settings.GaugeConsumeAmountOnSpawnTrap;

        public bool IsEnableHitStopOnBurst => settings.IsEnableHitStopOnBurst;
        public float HitStopDurationOnBurst => settings.HitStopDurationOnBurst;
        public float HitStopScaleOnBurst => settings.HitStopScaleOnBurst;
        public bool IsEnableHitStopOnBackFlip => settings.IsEnableHitStopOnBackFlip;
        public float HitStopDurationOnBackFlip => settings.HitStopDurationOnBackFlip;
        public float HitStopScaleOnBackFlip => settings.HitStopScaleOnBackFlip;
        public float BallBurstRangeMultiplier => ability.BallBurstRangeMultiplier;



        public bool IsOperatableOnWrapped => ability.IsOperatableAtInvolvedBall;
        public float ItemEffectDurationMultiplier => ability.ItemEffectDurationMultiplier;
        public int ItemEffectAdditionalDamageCount => ability.ItemEffectAdditionalDamageCount;
        public float ItemEffectMultiplier => ability.ItemEffectMultiplier;
        public bool IsIgnoreDamageGimmick => ability.IsIgnoreDamageGimmick;
        public float DrillKickWaveRangeMultiplier => ability.DrillKickWaveRangeMultiplier;

        /// <summary>
        /// These four flags start false and change only through their setters; Reset does not touch
        /// them, so they survive ApplyAbility.
        /// </summary>
        public bool CanGaugeCharge { get; private set; } = false;
        public bool CanUpperKick { get; private set; } = false;
        public bool CanDrillKick { get; private set; } = false;
        public bool CanBackFlip { get; private set; } = false;
        public bool CanPowerDribble => ability.CanPowerDribble;
        /// <summary>
        /// True when either the ability grants aim kick or the upper kick flag has been set.
        /// </summary>
        public bool CanAim => CanAimKick || CanUpperKick;
        public bool CanAimKick => ability.CanAimKick;
        public bool CanThreeWayShot => ability.CanThreeWayShot;
        public bool CanRollingBurst => ability.CanRollingBurst;
        public bool CanIceStep => ability.CanIceStep;
        /// <summary>
        /// A new condition value is built on each read from the current ability flag and burst
        /// range multiplier.
        /// </summary>
        public SnowBallBurstCondition BurstCondition => new SnowBallBurstCondition(IsEnchantBurstOnKick, BallBurstRangeMultiplier);
        #endregion

        private IPlayerSettings settings = null;
        private DifficultyType difficulty = DifficultyType.Easy;
        /// <summary>
        /// Replaced by ApplyAbility; all ability-based getters read whatever instance is stored
        /// here at the time of the call.
        /// </summary>
        private PlayerAbilityParameters ability = new PlayerAbilityParameters();

        /// <summary>
        /// Reset runs here, so the FlexibleParameter bases and sharpness values are filled from
        /// settings before any other call.
        /// </summary>
        public PlayerParameters(IPlayerSettings settings, DifficultyType difficulty)
        {
            this.settings = settings;
            this.difficulty = difficulty;

            Reset();
        }

        /// <summary>
        /// Reset runs before the multipliers are applied, so repeated calls do not compound. With a
        /// settings move speed of 5 and a multiplier of 1.2, each call yields a base of 6, not 6
        /// and then 7.2.
        /// </summary>
        public void ApplyAbility(PlayerAbilityParameters ability)
        {
            this.ability = ability;
            Reset();

            //Abilityの結果を受け取るのは最初だけなのでここで行う
            MoveSpeed.SetBaseValue(MoveSpeed.BaseValue * ability.MoveSpeedMultiplier);
            BulletFlyingDistanceMultiplier.SetBaseValue(BulletFlyingDistanceMultiplier.BaseValue * ability.IceShotRangeMultiplier);
        }

        public void SetMovementSharpness(float value)
        {
            MovementSharpness = value;
        }
        public void SetOrientationSharpness(float value)
        {
            OrientationSharpness = value;
        }
        public void SetCanGaugeCharge(bool value)
        {
            CanGaugeCharge = value;
        }
        public void SetCanUpperKick(bool value)
        {
            CanUpperKick = value;
        }
        public void SetCanDrillKick(bool value)
        {
            CanDrillKick = value;
        }
        public void SetCanBackFlip(bool value)
        {
            CanBackFlip = value;
        }

        /// <summary>
        /// Resolved on each MaxHp read. A difficulty value outside the three handled cases throws
        /// when MaxHp is read, not at construction.
        /// </summary>
        private int GetBaseHp()
        {
            return difficulty switch
            {
                DifficultyType.Easy => settings.BaseHpEasy,
                DifficultyType.Normal => settings.BaseHpNormal,
                DifficultyType.Hard => settings.BaseHpHard,
                _ => throw new NotImplementedException("不正な難易度です"),
            };
        }

        /// <summary>
        /// Restores base values and sharpness from settings and overwrites any value set earlier
        /// through SetMovementSharpness or SetOrientationSharpness. Multipliers added to the
        /// FlexibleParameters are not touched here.
        /// </summary>
        private void Reset()
        {
            MoveSpeed.SetBaseValue(settings.MoveSpeed);
            // The freeze amount starts at the snowball's maximum HP.
            BulletFreezeAmount.SetBaseValue(SnowBallCondition.HpMax);
            BulletFlyingDistanceMultiplier.SetBaseValue(1f);
            GaugeDecreaseRate.SetBaseValue(1f);

            SetMovementSharpness(settings.StableMovementSharpness);
            SetOrientationSharpness(settings.OrientationSharpness);
        }
    }
}
