/*
 * Snowball-side ability multipliers carried by ability items. All five fields start at 1; the +
 * operator multiplies them pairwise into a new object and Reset writes 1 back, so a neutral object
 * leaves any product unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
    /// <summary>
    /// 雪玉用アビリティパラメータ
    /// </summary>
    [Serializable]
    public class SnowBallAbilityParameters
    {
        /// <summary>
        /// Read and written through the property spelled MeltngRateMultiplier, which is also the
        /// key text AbilityItemData matches in the sheet.
        /// </summary>
        [SerializeField, Header("雪玉（通常時）の溶ける割合倍率")] float meltingRateMultiplier = 1f;
        [SerializeField, Header("雪玉（キック後）の溶ける割合倍率")] float meltingRateOnBrowOffMultiplier = 1f;
        [SerializeField,Header("雪玉（雪玉転がり中）の溶ける割合倍率")] float meltingRateOnPlayableMultiplier = 1f;
        /// <summary>
        /// Multiplies across slots like the rest: 1.2 in one slot and 1.25 in another give 1.5, and
        /// a 0 from any item makes the total 0.
        /// </summary>
        [SerializeField, Header("雪玉のデフォルトサイズ倍率")] float defaultSizeMultiplier = 1f;
        [SerializeField, Header("雪玉転がり中の旋回速度倍率")] float rotationSmoothOnBallRollingMultiplier  = 1f;

        /// <summary>
        /// The property name differs in spelling from its field; the + operator and the sheet
        /// parser both use this property name.
        /// </summary>
        public float MeltngRateMultiplier
        {
            get => meltingRateMultiplier;
            set => meltingRateMultiplier = value;
        }

        public float MeltingRateOnBrowOffMultiplier
        {
            get => meltingRateOnBrowOffMultiplier;
            set => meltingRateOnBrowOffMultiplier = value;
        }

        public float MeltingRateOnPlayableMultiplier
        {
            get => meltingRateOnPlayableMultiplier;
            set => meltingRateOnPlayableMultiplier = value;
        }

        public float DefaultSizeMultiplier
        {
            get => defaultSizeMultiplier;
            set => defaultSizeMultiplier = value;
        }

        public float RotationSmoothOnBallRollingMultiplier
        {
            get => rotationSmoothOnBallRollingMultiplier;
            set => rotationSmoothOnBallRollingMultiplier = value;
        }

        /// <summary>
        /// 加算
        /// </summary>
        public static SnowBallAbilityParameters operator +(SnowBallAbilityParameters left, SnowBallAbilityParameters right) =>
	        new()
	        {
		        MeltngRateMultiplier = left.MeltngRateMultiplier * right.MeltngRateMultiplier,
		        MeltingRateOnBrowOffMultiplier = left.MeltingRateOnBrowOffMultiplier * right.MeltingRateOnBrowOffMultiplier,
		        MeltingRateOnPlayableMultiplier = left.MeltingRateOnPlayableMultiplier * right.MeltingRateOnPlayableMultiplier,
		        DefaultSizeMultiplier = left.DefaultSizeMultiplier * right.DefaultSizeMultiplier,
		        RotationSmoothOnBallRollingMultiplier = left.RotationSmoothOnBallRollingMultiplier * right.RotationSmoothOnBallRollingMultiplier
	        };

        /// <summary>
        /// Restores the initialiser values in place; reached through AbilityParameters.Reset when
        /// AbilitySlot rebuilds its total.
        /// </summary>
        public void Reset()
        {
            meltingRateMultiplier = 1f;
            meltingRateOnBrowOffMultiplier = 1f;
            meltingRateOnPlayableMultiplier = 1f;
            defaultSizeMultiplier = 1f;
            rotationSmoothOnBallRollingMultiplier = 1f;
        }
    }
}
