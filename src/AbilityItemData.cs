/*
 * Builds the ability item record for one spreadsheet row: the base item gets the ID, the Ability
 * item type and the row's category number, the ability type is parsed by enum name, and the row's
 * parameter pairs are read one by one into a fresh AbilityParameters. Each recognised key writes
 * one field of the player, snowball or common parameter group. Numeric values are parsed and
 * skipped if they fail, flag keys switch their flag on, and unknown keys are ignored. Fields that
 * no pair touches keep their neutral defaults, so the result can be folded into a slot total with
 * the + operators without changing anything it does not mention.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Serializable so Unity can store the two serialized fields below as part of the object.
    /// </summary>
    [Serializable]
    public class AbilityItemData : ItemData
    {
        /// <summary>
        /// Per-item parameter set built once in the constructor; AbilitySlot combines these from
        /// each filled slot into its running total.
        /// </summary>
        [SerializeField] protected AbilityParameters parameters;
        /// <summary>
        /// Ability kind read from the row by enum name; AbilitySlot.HasAnyAbility matches against
        /// this value.
        /// </summary>
        [SerializeField] protected AbilityType       abilityType;

        /// <summary>
        /// Returns the instance held in the field, so code that changes its groups changes this
        /// item's data.
        /// </summary>
        public AbilityParameters Parameters  => parameters;
        public AbilityType       AbilityType => abilityType;

        /// <summary>
        /// アビリティアイテムデータ
        /// </summary>
        public AbilityItemData(ItemID id, AbilityItemExcelRow excelData)
            : base(id, ItemType.Ability, excelData.categoryNumber)
        {
            // Enum.Parse throws if the text does not match an AbilityType name, so a mistyped
            // sheet cell stops construction instead of falling back to a default.
            abilityType = Enum.Parse<AbilityType>(excelData.abilityType);

            // Starts from a new set whose fields are all neutral (multipliers 1, counts 0, flags
            // false), so only the keys present in the row move a value away from that state.
            parameters = new();

            // Each pair holds a parameter name as Key and its cell text as Value; the name decides
            // which field is written.
            var parameterList = excelData.ParametersToKeyValuePairs();

            // Pairs are applied in order, so if a numeric key appears twice, the later parsed
            // value overwrites the earlier one rather than combining with it.
            foreach (var e in parameterList)
            {
                var parameterType  = e.Key;
                var parameterValue = e.Value;

                // Key matching is an exact, case-sensitive string comparison; a key spelled
                // differently from every case label falls to default and is dropped.
                switch (parameterType)
                {
                    case "HP":
                        // int.TryParse here uses the current culture and integer style; on failure
                        // the pair is skipped and Hp stays 0. Example: "2" sets Hp to 2, which the
                        // + operator later adds to other items' Hp.
                        if (!int.TryParse(parameterValue, out var hp)) continue;
                        parameters.PlayerParameters.Hp = hp;
                        continue;
                    // The multiplier cases share one pattern: parse, skip on failure so the field
                    // keeps 1, otherwise store the value. With Float plus AllowThousands,
                    // "1,200.5" reads as 1200.5 and "1.5" as 1.5.
                    case "InvincibleTimeMultiplier":
                        // float values are parsed with the invariant culture, so the sheet uses a
                        // period as the decimal separator.
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var invincibleTimeMultiplier)) continue;
                        parameters.PlayerParameters.InvincibleTimeMultiplier = invincibleTimeMultiplier;
                        continue;
                    case "KickForceMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var kickForceMultiplier)) continue;
                        parameters.PlayerParameters.KickForceMultiplier = kickForceMultiplier;
                        continue;
                    case "IceShotIntervalMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var iceShotIntervalMultiplier)) continue;
                        parameters.PlayerParameters.IceShotIntervalMultiplier = iceShotIntervalMultiplier;
                        continue;
                    case "IceShotRangeMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var iceShotRangeMultiplier)) continue;
                        parameters.PlayerParameters.IceShotRangeMultiplier = iceShotRangeMultiplier;
                        continue;
                    case "MoveSpeedMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var moveSpeedMultiplier)) continue;
                        parameters.PlayerParameters.MoveSpeedMultiplier = moveSpeedMultiplier;
                        continue;
                    // This field sits in the snowball group and is reached through
                    // SnowBallParameters, unlike the player cases before it.
                    case "RotationSmoothOnBallRollingMultiplier": //ハンドリングスピード倍率
                        if (!float.TryParse(parameterValue,
                                            NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture,
                                            out var rotationSmoothOnBallRollingMultiplier)) continue;
                        parameters.SnowBallParameters.RotationSmoothOnBallRollingMultiplier =
                            rotationSmoothOnBallRollingMultiplier;
                        continue;
                    // The case label must match the sheet's key text exactly, here
                    // MeltngRateMultiplier; changing the label without the sheet's key sends the
                    // value to default, where it is dropped.
                    case "MeltngRateMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var meltngRateMultiplier)) continue;
                        parameters.SnowBallParameters.MeltngRateMultiplier = meltngRateMultiplier;
                        continue;
                    case "MeltingRateOnBrowOffMultiplier":
                        if (!float.TryParse(parameterValue,
                                            NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture,
                                            out var meltingRateOnBrowOffMultiplier)) continue;
                        parameters.SnowBallParameters.MeltingRateOnBrowOffMultiplier =
                            meltingRateOnBrowOffMultiplier;
                        continue;
                    case "MeltingRateOnPlayableMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var meltingRateOnPlayableMultiplier)) continue;
                        parameters.SnowBallParameters.MeltingRateOnPlayableMultiplier =
                            meltingRateOnPlayableMultiplier;
                        continue;
                    // A value of 0 parses and is stored as is; since slot totals multiply, a 0
                    // here makes the total 0 whatever the other slots hold.
                    case "DefaultSizeMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var defaultSizeMultiplier)) continue;
                        parameters.SnowBallParameters.DefaultSizeMultiplier = defaultSizeMultiplier;
                        continue;
                    // Although the key names a ball range, it writes the player group's field, not
                    // the snowball group's.
                    case "BallBurstRangeMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var ballBurstRangeMultiplier)) continue;
                        parameters.PlayerParameters.BallBurstRangeMultiplier = ballBurstRangeMultiplier;
                        continue;
                    case "ItemEffectDurationMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var effectDurationMultiplier)) continue;
                        parameters.PlayerParameters.ItemEffectDurationMultiplier = effectDurationMultiplier;
                        continue;
                    // Integer like HP: it is added, not multiplied, when slot totals are combined,
                    // and a failed parse leaves 0.
                    case "ItemEffectAdditionalDamageCount":
                        if (!int.TryParse(parameterValue, out var itemEffectAdditionalDamageCount)) continue;
                        parameters.PlayerParameters.ItemEffectAdditionalDamageCount =
                            itemEffectAdditionalDamageCount;
                        continue;
                    // The next three numeric keys write the common group, which AbilitySlot
                    // exposes through its Parameters total.
                    case "SushiLifeTimeMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var sushiLifeTimeMultiplier)) continue;
                        parameters.CommonParameters.SushiLifeTimeMultiplier = sushiLifeTimeMultiplier;
                        continue;
                    case "GiftbugLifeTimeMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var giftbugLifeTimeMultiplier)) continue;
                        parameters.CommonParameters.GiftbugLifeTimeMultiplier = giftbugLifeTimeMultiplier;
                        continue;
                    case "ItemScoreMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var itemScoreMultiplier)) continue;
                        parameters.CommonParameters.ItemScoreMultiplier = itemScoreMultiplier;
                        continue;
                    // Flag keys never read their value text: the key's presence sets the flag
                    // true, whatever the cell says.
                    case "IsClairvoyant":
                        parameters.CommonParameters.IsClairvoyant =true;
                        continue;
                    case "IsIgnoreDamageGimmick":
                        parameters.PlayerParameters.IsIgnoreDamageGimmick = true;
                        continue;
                    // The sheet key DrillKickRangeMultiplier writes the property named
                    // DrillKickWaveRangeMultiplier; the names differ, so search by either when
                    // tracing this value.
                    case "DrillKickRangeMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var drillKickRangeMultiplier)) continue;
                        parameters.PlayerParameters.DrillKickWaveRangeMultiplier = drillKickRangeMultiplier;
                        continue;
                    case "GaugeChargeMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var gaugeChargeMultiplier)) continue;
                        parameters.PlayerParameters.GaugeChargeMultiplier = gaugeChargeMultiplier;
                        continue;
                    case "ItemEffectMultiplier":
                        if (!float.TryParse(parameterValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var itemEffectMultiplier)) continue;
                        parameters.PlayerParameters.ItemEffectMultiplier = itemEffectMultiplier;
                        continue;
                    // The flags from here down all land in the player group; no case in this
                    // switch writes false, so a flag once set stays set for this item.
                    case "IsExplodeAtKickedBallFinished":
                        parameters.PlayerParameters.IsExplodeAtKickedBallFinished = true;
                        continue;
                    case "IsOperatableAtInvolvedBall":
                        parameters.PlayerParameters.IsOperatableAtInvolvedBall = true;
                        continue;
                    case "CanPowerDribble":
                        parameters.PlayerParameters.CanPowerDribble = true;
                        continue;
                    case "CanAimKick":
                        parameters.PlayerParameters.CanAimKick = true;
                        continue;
                    case "CanThreeWayShot":
                        parameters.PlayerParameters.CanThreeWayShot = true;
                        continue;
                    case "CanRollingBurst":
                        parameters.PlayerParameters.CanRollingBurst = true;
                        continue;
                    case "CanIceStep":
                        parameters.PlayerParameters.CanIceStep = true;
                        continue;
                    // Unrecognised keys are skipped without error, which also means a typo in a
                    // sheet parameter name goes unnoticed.
                    default: continue;
                }
            }
        }
    }
}
