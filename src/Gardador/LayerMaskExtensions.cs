/*
 * Bit tests and combinations for layer masks, where bit n of the mask stands for layer n. The int
 * overloads do the work. The LayerMask overloads either pass layerMask.value to them, or rely on
 * Unity's implicit conversions between LayerMask and int for inverting and combining, so both
 * forms give the same answers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador
{
    public static class LayerMaskExtensions
    {
        /// <summary>
        /// Layermask反転
        /// </summary>
        public static int Inverse(this int mask) => ~mask;

        /// <summary>
        /// レイヤーマスクを組み合わせる
        /// </summary>
        public static int Combined(this int mask, int other) => mask | other;

        /// <summary>
        /// 指定したレイヤー値を含んでいるか
        /// </summary>
        public static bool Includes(this int mask, int value)
            => (1 << value & mask) != 0;

        /// <summary>
        /// 指定したレイヤー名を含んでいるか
        /// </summary>
        public static bool Includes(this int mask, string layerName)
            => Includes(mask, LayerMask.NameToLayer(layerName));

        /// <summary>
        /// 複数レイヤーを全て含んでいるか
        /// </summary>
        public static bool IncludesAll(this int mask, IEnumerable<int> values)
        {
            // Returns false at the first layer the mask lacks, and an empty sequence yields true.
            // Example: mask 0b0101 with values {0, 2} gives true, while {0, 1} stops at 1 and
            // gives false.
            foreach (var value in values)
            {
                // Includes shifts 1 left by the layer number, because << binds tighter than &, so
                // layer 2 tests the bit worth 4.
                if (!mask.Includes(value))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 複数レイヤーのうち、一つでも含んでいるか
        /// </summary>
        public static bool IncludesAny(this int mask, IEnumerable<int> values)
        {
            // Returns true at the first layer that is present, and an empty sequence yields false.
            // Example: mask 0b0101 with values {1, 2} returns true when it reaches 2.
            foreach (var value in values)
            {
                if (mask.Includes(value))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Layermask反転 LayerMask
        /// </summary>
        public static LayerMask Inverse(this LayerMask layerMask) => ~layerMask;

        /// <summary>
        /// レイヤーマスクを組み合わせる LayerMask
        /// </summary>
        public static LayerMask Combined(this LayerMask layerMask, LayerMask other) => layerMask | other;

        /// <summary>
        /// 指定したレイヤー値を含んでいるか LayerMask
        /// </summary>
        public static bool Includes(this LayerMask layerMask, int value)
            => layerMask.value.Includes(value);

        /// <summary>
        /// 指定したレイヤー名を含んでいるか LayerMask
        /// </summary>
        public static bool Includes(this LayerMask layerMask, string layerName)
            => layerMask.value.Includes(layerName);

        /// <summary>
        /// 複数レイヤーを全て含んでいるか LayerMask
        /// </summary>
        public static bool IncludesAll(this LayerMask layerMask, IEnumerable<int> values)
            => layerMask.value.IncludesAll(values);

        /// <summary>
        /// 複数レイヤーのうち、一つでも含んでいるか LayerMask
        /// </summary>
        public static bool IncludesAny(this LayerMask layerMask, IEnumerable<int> values)
            => layerMask.value.IncludesAny(values);
    }
}
