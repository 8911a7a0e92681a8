/*
 * Groups the common, player and snowball ability parameters into one set that can be combined with
 * +, reset in place to neutral values, or have a group swapped out.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
	/// <summary>
	/// アビリティパラメータ
	/// </summary>
	[Serializable]
	public class AbilityParameters
	{
		[SerializeField] CommonAbilityParameters   commonParameters;
		[SerializeField] PlayerAbilityParameters   playerParameters;
		[SerializeField] SnowBallAbilityParameters snowBallParameters;

		public CommonAbilityParameters CommonParameters   => commonParameters;
		public PlayerAbilityParameters PlayerParameters   => playerParameters;
		public SnowBallAbilityParameters SnowBallParameters => snowBallParameters;
		/// <summary>
		/// Combines group by group into a new set, leaving both operands unchanged; each group's
		/// own + decides whether its fields multiply, add or OR.
		/// </summary>
		public static AbilityParameters operator +(AbilityParameters left, AbilityParameters right) =>
			new AbilityParameters()
			{
				commonParameters   = left.commonParameters + right.commonParameters,
				playerParameters   = left.playerParameters + right.playerParameters,
				snowBallParameters = left.snowBallParameters + right.snowBallParameters
			};
		/// <summary>
		/// Each group starts at its neutral values, so a fresh set combined with another returns
		/// that other's values.
		/// </summary>
		public AbilityParameters()
		{
			commonParameters   = new();
			playerParameters   = new();
			snowBallParameters = new();
		}

		public void SetCommonParameters(CommonAbilityParameters commonParameters)
		{
			this.commonParameters = commonParameters;
        }

		public void SetPlayerParameters(PlayerAbilityParameters playerParameters)
		{
			this.playerParameters = playerParameters;
        }

		public void SetSnowBallParameters(SnowBallAbilityParameters snowBallParameters)
		{
			this.snowBallParameters = snowBallParameters;
        }

		/// <summary>
		/// Resets the existing group objects in place rather than replacing them, so any reference
		/// obtained earlier through the getters sees the neutral values.
		/// </summary>
		public void Reset()
		{
			commonParameters.Reset();
			playerParameters.Reset();
			snowBallParameters.Reset();
		}
	}
}
