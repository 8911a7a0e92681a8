/*
 * Asset holding coin score multipliers for each world and for each difficulty.
 */
using UnityEngine;

namespace Gardador.SBW
{
	[System.Serializable]
	public class SushiCoinScoreMultiplier
	{
		[SerializeField] int world;
		[SerializeField] float multiplier;

		public int World => world;
		public float Multiplier => multiplier;
	}

	[CreateAssetMenu(menuName = "SnowBros/Settings/SushiCoinMultiplier")]
	public class SushiCoinMultiplierSettings : ScriptableObject, ISushiCoinMultiplierSettings
	{
		[SerializeField] SushiCoinScoreMultiplier[] scoreMultipliers;

		[SerializeField] SushiCoinMultiplierByDifficulty difficultyMultiplier;

		/// <summary>
		/// Returns the multiplier of the first entry whose world matches, or 1 when none does, so
		/// later duplicate entries for a world are never used.
		/// </summary>
		public float GetScoreMultiplier(int world)
		{
			foreach (var scoreMulti in scoreMultipliers)
			{
				if (scoreMulti.World == world)
				{
					return scoreMulti.Multiplier;
				}
			}
			return 1;
		}
		public float GetCoinMultiplierByDifficulty(DifficultyType difficulty)
		{
			// Any difficulty other than the three listed falls back to 1.
			switch (difficulty)
			{
				case DifficultyType.Easy:
					return difficultyMultiplier.easy;
				case DifficultyType.Normal:
					return difficultyMultiplier.normal;
				case DifficultyType.Hard:
					return difficultyMultiplier.hard;
				default: return 1;
			}
		}

		/// <summary>
		/// Defaults are Easy 0.75 and Normal and Hard 1.0, and each can be overridden in the
		/// inspector.
		/// </summary>
		[System.Serializable]
		class SushiCoinMultiplierByDifficulty
		{
			[SerializeField] public float easy = 0.75f;
			[SerializeField] public float normal = 1.0f;
			[SerializeField] public float hard = 1.0f;
		}
	}

}
