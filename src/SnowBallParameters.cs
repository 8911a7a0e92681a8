/*
 * Combines fixed snowball settings with a per-player ability set into the values the other
 * snowball components read. Most properties pass a setting straight through. The melting rates,
 * the default size and the rotation smoothing are multiplied by the matching ability factor each
 * time they are read, so a later ApplyAbility call takes effect at once. PlayableMoveSpeed is the
 * one stored, writable value: it starts from the settings and can then be changed through
 * SetPlayableMoveSpeed.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// スノーボールの物理設定
	/// </summary>
	public class SnowBallParameters : ISnowBallParametersSetter, ISnowBallParameters
	{
		/// <summary>
		/// Example: a settings rate of 2 per second with a multiplier of 1.5 reads as 3.
		/// </summary>
		public float MeltingRatePerSeconds => settings.MeltingRatePerSeconds * ability.MeltngRateMultiplier;
		public float KickMeltingRatePerSeconds => settings.KickMeltingRatePerSeconds * ability.MeltingRateOnBrowOffMultiplier;
		public float PlayableMeltingRatePerSeconds => settings.PlayableMeltingRatePerSeconds * ability.MeltingRateOnPlayableMultiplier;
		public float DefaultSize => settings.DefaultSize * ability.DefaultSizeMultiplier;
		public float MinSize => settings.MinSize;
		public float MaxSize => settings.MaxSize;
		public float MaxSpeed => settings.MaxSpeed;
		public float AddSizePerWrap => settings.AddSizePerWrap;
		public AnimationCurve AddFreezeAmountCurvePerWrap => settings.AddFreezeAmountCurvePerWrap;
		public AnimationCurve AddFreezeAmountCurvePerHit => settings.AddFreezeAmountCurvePerHit;

		public float DefaultDrag => settings.DefaultDrag;
		public float DefaultAngularDrag => settings.DefaultAngularDrag;
		public float DefaultFriction => settings.DefaultFriction;
		public PhysicMaterialCombine DefaultFrictionCombine => settings.DefaultFrictionCombine;

		public float PlayableDrag => settings.PlayableDrag;
		public float PlayableAngularDrag => settings.PlayableAngularDrag;
		public float PlayableFriction => settings.PlayableFriction;
		
		public float PlayableMoveSpeedOnLaunch => settings.PlayableMoveSpeedOnLaunch;
		public float PlayableRotationSpeedOnLaunch => settings.PlayableRotationSpeedOnLaunch;
		public float PlayableRotationAccelerationOnLaunch => settings.PlayableRotationAccelerationOnLaunch;
		/// <summary>
		/// Not scaled by any ability factor; holds whatever was last set, starting from the
		/// settings value.
		/// </summary>
		public float PlayableMoveSpeed { get; private set; }
		public float PlayableRotationSmooth => settings.PlayableRotationSmooth * ability.RotationSmoothOnBallRollingMultiplier;

		public float BackFlipedSpeed => settings.BackFlipedSpeed;
		public float BrowOffDrag => settings.BrowOffDrag;
		public float BrowOffAngularDrag => settings.BrowOffAngularDrag;
		public float BrowOffFriction => settings.BrowOffFriction;
		public PhysicMaterialCombine BrowOffFrictionCombine => settings.BrowOffFrictionCombine;

		public float OverrideSpeedOnIce => settings.OverrideSpeedOnIce;
		public float HorizontalForceOnUpperKickExplosion => settings.HorizontalForceOnUpperKickExplosion;
		public float VerticalForceOnUpperKickExplosion => settings.VerticalForceOnUpperKickExplosion;
		public float ForceBreakTime => settings.ForceBreakTime;
		public bool IsHitStopEnable => settings.IsHitStopEnable;
		public float HitStopDuration => settings.HitStopDuration;
		public float AddHealthRateOnKickBack => settings.AddHealthRateOnKickBack;

		/// <summary>
		/// Five times Unity's global gravity, read fresh on each access so a change to
		/// Physics.gravity carries through.
		/// </summary>
		public Vector3 Gravity => 5f * Physics.gravity;

		// 値
		private ISnowBallSettings settings;
		/// <summary>
		/// Replaced in the constructor by the abilities gathered from the player's slots;
		/// ApplyAbility can swap it again later.
		/// </summary>
		private SnowBallAbilityParameters ability = new SnowBallAbilityParameters();

		/// <summary>
		/// Built by the injection container; settings must be assigned before Reset, which copies
		/// the starting move speed from them.
		/// </summary>
		[Inject]
		public SnowBallParameters(ISnowBallSettings settings, IPlayerAbilitySlotList abilitySlotList)
		{
			this.settings = settings;
			// スロットから含めて能力の設定をする
			var abilityParameters = abilitySlotList.GetSnowBallAbilityParameters();
			ApplyAbility(abilityParameters);
			Reset();
		}

		/// <summary>
		/// Replaces the whole factor set rather than merging, and the scaled getters read it
		/// lazily.
		/// </summary>
		public void ApplyAbility(SnowBallAbilityParameters ability)
		{
			this.ability = ability;
		}

		public void SetPlayableMoveSpeed(float value)
		{
			PlayableMoveSpeed = value;
		}

		/// <summary>
		/// Restores the move speed to the settings value; only the constructor calls it.
		/// </summary>
		private void Reset()
		{
			PlayableMoveSpeed = settings.PlayableMoveSpeed;
		}
	}
}
