/*
 * Common ability values that live outside the player and snowball groups. The + operator
 * multiplies the three multipliers and ORs the flag, and Reset puts back 1 and false, the values
 * that leave a product or OR unchanged.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
	/// <summary>
	/// アビリティ用汎用パラメータ
	/// </summary>
	[Serializable]
	public class CommonAbilityParameters
	{
		/// <summary>
		/// Starts at 1 so a set that never mentions it does not change a combined product; for
		/// example 1.5 combined with 2 gives 3.
		/// </summary>
		[SerializeField, Header("寿司消失時間倍率")]   float sushiLifeTimeMultiplier = 1f;
		[SerializeField, Header("ご祝儀袋消失時間倍率")] float giftbugLifeTimeMultiplier = 1f;
		[SerializeField, Header("アイテムスコア倍率")]   float itemScoreMultiplier = 1f;
		[SerializeField, Header("千里眼状態か？")]                    bool  isClairvoyant = false;
		public float SushiLifeTimeMultiplier
		{
			get => sushiLifeTimeMultiplier;
			set => sushiLifeTimeMultiplier = value;
		}

		public float GiftbugLifeTimeMultiplier
		{
			get => giftbugLifeTimeMultiplier;
			set => giftbugLifeTimeMultiplier = value;
        }

		public float ItemScoreMultiplier
		{
			get => itemScoreMultiplier;
			set => itemScoreMultiplier = value;
        }

		public bool IsClairvoyant
		{
			get => isClairvoyant;
			set => isClairvoyant = value;
		}

		/// <summary>
		/// 加算
		/// </summary>
		public static CommonAbilityParameters operator +(CommonAbilityParameters left, CommonAbilityParameters right) =>
			new()
			{
				SushiLifeTimeMultiplier   = left.SushiLifeTimeMultiplier * right.SushiLifeTimeMultiplier,
				GiftbugLifeTimeMultiplier = left.GiftbugLifeTimeMultiplier * right.GiftbugLifeTimeMultiplier,
				ItemScoreMultiplier       = left.ItemScoreMultiplier * right.ItemScoreMultiplier,
				IsClairvoyant             = left.IsClairvoyant || right.IsClairvoyant,
            };

		/// <summary>
		/// Restores the same values as the field initialisers, in place; reached from
		/// AbilityParameters.Reset before AbilitySlot rebuilds its total.
		/// </summary>
		public void Reset()
		{
			sushiLifeTimeMultiplier   = 1f;
			giftbugLifeTimeMultiplier = 1f;
			itemScoreMultiplier       = 1f;
			isClairvoyant             = false;
		}
	}
}
