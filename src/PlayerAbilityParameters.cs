/*
 * Player-side ability values carried by ability items and combined per character. The + operator
 * builds a new object: Hp and the additional damage count are added, every float multiplier is
 * multiplied, and every flag is ORed, so a flag set by any slot stays on in the total. The field
 * initialisers and Reset use 0, 1 and false, the values that leave a sum, product or OR unchanged,
 * which is why a fresh or reset object can start a combination without shifting the result.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
	/// <summary>
	/// プレイヤー用アビリティパラメータ
	/// </summary>
	[Serializable]
	public class PlayerAbilityParameters
	{
		/// <summary>
		/// Added, not multiplied, when combined: items with 1 and 2 give a total of 3. The default
		/// 0 leaves a sum unchanged, and negative values from the sheet are kept as they are.
		/// </summary>
		[SerializeField, Header("ライフ加算値")]                  int   hp                          = 0;
		/// <summary>
		/// Multipliers start at 1 so an item that does not set them leaves the product unchanged;
		/// for example 1.2 and 1.5 from two slots give 1.8, and 0.5 from a third brings it to 0.9.
		/// </summary>
		[SerializeField, Header("ダメージ後の無敵時間倍率")]         float invincibleTimeMultiplier    = 1f;
		[SerializeField, Header("キック力倍率")]                    float kickForceMultiplier         = 1f;
		[SerializeField, Header("氷弾連射速度倍率")]                float iceShotIntervalMultiplier    = 1f;
		[SerializeField, Header("氷弾飛距離倍率")]                  float iceShotRangeMultiplier       = 1f;
		[SerializeField, Header("移動速度倍率")]                    float moveSpeedMultiplier         = 1f;
		/// <summary>
		/// Written from the sheet key BallBurstRangeMultiplier, even though the value concerns the
		/// snowball burst.
		/// </summary>
		[SerializeField, Header("雪玉バースト範囲倍率")]            float ballBurstRangeMultiplier     = 1f;
		[SerializeField, Header("アイテム効果持続時間倍率")]        float itemEffectDurationMultiplier = 1f;
		/// <summary>
		/// Has no initialiser, so it starts at the int default 0, the same value Reset writes;
		/// combined by addition, so 1 and 2 become 3.
		/// </summary>
		[SerializeField, Header("アイテム効果持続追加ダメージ回数")] int   itemEffectAdditionalDamageCount;
		/// <summary>
		/// Filled from the sheet key DrillKickRangeMultiplier; initialised with the int literal 1,
		/// which converts to 1f.
		/// </summary>
		[SerializeField, Header("ドリルキックの気絶範囲倍率")]       float drillKickWaveRangeMultiplier = 1;
		[SerializeField, Header("チャージでのゲージ回復量倍率")]     float gaugeChargeMultiplier        = 1;
		[SerializeField, Header("パワーアップアイテムの効果量倍率")] float itemEffectMultiplier         = 1;
		/// <summary>
		/// Flags start false and are ORed when combined, so one item with the flag set turns it on
		/// in the total and no combination turns it back off; only Reset or a setter clears it.
		/// </summary>
		[SerializeField, Header("ダメージギミック無効状態か？")]       bool  isIgnoreDamageGimmick           = false;
		[SerializeField, Header("キック後の雪玉にバースト効果付与？")]   bool  isExplodeAtKickedBallFinished = false;
		[SerializeField, Header("雪玉巻き込まれ時に操作可能か？")]     bool  isOperatableAtInvolvedBall      = false;
		[SerializeField, Header("パワードリブル可能か？")]            bool  canPowerDribble                 = false;
		[SerializeField, Header("狙い撃ちキック可能か？")]          bool  canAimKick                      = false;
		[SerializeField, Header("スリーウェイショット可能か？")]    bool  canThreeWayShot                 = false;
		[SerializeField, Header("雪玉バースト可能か？")]           bool  canRollingBurst                 = false;
		[SerializeField, Header("アイスステップ可能か？")]        bool  canIceStep                      = false;
		/// <summary>
		/// Public setters let AbilityItemData write single values while parsing a row; the +
		/// operator also goes through them, except for the additional damage count, which it sets
		/// through the field.
		/// </summary>
		public int   Hp                               { get => hp;                               set => hp = value; }
		public float InvincibleTimeMultiplier         { get => invincibleTimeMultiplier;         set => invincibleTimeMultiplier = value;         }
		public float KickForceMultiplier              { get => kickForceMultiplier;              set => kickForceMultiplier = value;              }
		public float IceShotIntervalMultiplier         { get => iceShotIntervalMultiplier;         set => iceShotIntervalMultiplier = value;         }
		public float IceShotRangeMultiplier            { get => iceShotRangeMultiplier;            set => iceShotRangeMultiplier = value;            }
		public float MoveSpeedMultiplier              { get => moveSpeedMultiplier;              set => moveSpeedMultiplier = value;              }
		public float BallBurstRangeMultiplier         { get => ballBurstRangeMultiplier;         set => ballBurstRangeMultiplier = value;         }
		public float ItemEffectDurationMultiplier     { get => itemEffectDurationMultiplier;     set => itemEffectDurationMultiplier = value;     }
		/// <summary>
		/// Int property; AbilityItemData parses its value with int.TryParse rather than the
		/// invariant float parsing used for the multipliers.
		/// </summary>
		public int   ItemEffectAdditionalDamageCount  { get => itemEffectAdditionalDamageCount;  set => itemEffectAdditionalDamageCount = value;  }
		public float DrillKickWaveRangeMultiplier     { get => drillKickWaveRangeMultiplier;     set => drillKickWaveRangeMultiplier = value;     }
		public float GaugeChargeMultiplier            { get => gaugeChargeMultiplier;            set => gaugeChargeMultiplier = value;            }
		public float ItemEffectMultiplier             { get => itemEffectMultiplier;             set => itemEffectMultiplier = value;             }
		/// <summary>
		/// Flag properties accept true or false here, though the parser in AbilityItemData only
		/// sets them true.
		/// </summary>
		public bool  IsIgnoreDamageGimmick            { get => isIgnoreDamageGimmick;            set => isIgnoreDamageGimmick = value;            }
		public bool  IsExplodeAtKickedBallFinished    { get => isExplodeAtKickedBallFinished;    set => isExplodeAtKickedBallFinished = value;    }
		public bool IsOperatableAtInvolvedBall      { get => isOperatableAtInvolvedBall;     set => isOperatableAtInvolvedBall = value;     }
		public bool CanPowerDribble                 { get => canPowerDribble;                set => canPowerDribble = value;                }
		public bool CanAimKick                      { get => canAimKick;                     set => canAimKick = value;                     }
		public bool CanThreeWayShot                 { get => canThreeWayShot;                set => canThreeWayShot = value;                }
		public bool CanRollingBurst                 { get => canRollingBurst;                set => canRollingBurst = value;                }
		public bool CanIceStep                      { get => canIceStep;                     set => canIceStep = value;                     }
		/// <summary>
		/// 加算
		/// </summary>
		public static PlayerAbilityParameters operator +(PlayerAbilityParameters left, PlayerAbilityParameters right) =>
			new()
			{
				Hp                              = left.Hp                          + right.Hp,
				InvincibleTimeMultiplier        = left.InvincibleTimeMultiplier        * right.InvincibleTimeMultiplier,
				KickForceMultiplier             = left.KickForceMultiplier             * right.KickForceMultiplier,
				IceShotIntervalMultiplier       = left.IceShotIntervalMultiplier       * right.IceShotIntervalMultiplier,
				IceShotRangeMultiplier          = left.IceShotRangeMultiplier          * right.IceShotRangeMultiplier,
				MoveSpeedMultiplier             = left.MoveSpeedMultiplier             * right.MoveSpeedMultiplier,
				BallBurstRangeMultiplier        = left.BallBurstRangeMultiplier        * right.BallBurstRangeMultiplier,
				ItemEffectDurationMultiplier    = left.ItemEffectDurationMultiplier    * right.ItemEffectDurationMultiplier,
				itemEffectAdditionalDamageCount = left.itemEffectAdditionalDamageCount + right.itemEffectAdditionalDamageCount,
				DrillKickWaveRangeMultiplier    = left.DrillKickWaveRangeMultiplier    * right.DrillKickWaveRangeMultiplier,
				GaugeChargeMultiplier           = left.GaugeChargeMultiplier           * right.GaugeChargeMultiplier,
				ItemEffectMultiplier            = left.ItemEffectMultiplier            * right.ItemEffectMultiplier,
				IsIgnoreDamageGimmick           = left.IsIgnoreDamageGimmick          ||
				                                   right.IsIgnoreDamageGimmick,
				IsExplodeAtKickedBallFinished = left.IsExplodeAtKickedBallFinished ||
				                                right.IsExplodeAtKickedBallFinished,
				IsOperatableAtInvolvedBall = left.IsOperatableAtInvolvedBall ||
				                             right.IsOperatableAtInvolvedBall,
				CanPowerDribble   = left.canPowerDribble || right.canPowerDribble,
				CanAimKick        = left.canAimKick || right.canAimKick,
				CanThreeWayShot   = left.canThreeWayShot || right.CanThreeWayShot,
				CanRollingBurst   = left.CanRollingBurst || right.CanRollingBurst,
				CanIceStep        = left.CanIceStep || right.CanIceStep
			};
			
		/// <summary>
		/// Writes the same neutral values as the initialisers, in place, so references to this
		/// object see them; AbilitySlot relies on this through AbilityParameters.Reset before
		/// rebuilding its total from the slots.
		/// </summary>
		public void Reset()
		{
			hp                              = 0;
			invincibleTimeMultiplier        = 1f;
			kickForceMultiplier             = 1f;
			iceShotIntervalMultiplier       = 1f;
			iceShotRangeMultiplier          = 1f;
			moveSpeedMultiplier             = 1f;
			ballBurstRangeMultiplier        = 1f;
			itemEffectDurationMultiplier    = 1f;
			itemEffectAdditionalDamageCount = 0;
			drillKickWaveRangeMultiplier    = 1f;
			gaugeChargeMultiplier           = 1f;
			itemEffectMultiplier            = 1f;
			isIgnoreDamageGimmick           = false;
			isExplodeAtKickedBallFinished   = false;
			isOperatableAtInvolvedBall      = false;
			canPowerDribble                 = false;
			canAimKick                      = false;
			canThreeWayShot                 = false;
			canRollingBurst                 = false;
			canIceStep                      = false;
		}
	}
}
