/*
 * Holds a base number and a list of multiplier objects. Value is the base times the product of
 * every registered Multiplier's current Value, recomputed on each read, so editing a Multiplier
 * after adding it takes effect at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// アイテムのバフなどを反映できるパラメータとして使えるクラス
    /// </summary>
    public class FlexibleParameter
    {
        public class Multiplier
        {
            public float Value { get; set; }
            public Multiplier(float value)
            {
                Value = value;
            }
        }

        List<Multiplier> multiplierList = new List<Multiplier>();

        float baseValue;
        public float BaseValue => baseValue;
        /// <summary>
        /// Example: base 10 with multipliers 1.5 and 2 reads as 30; with no multipliers the product
        /// stays 1, so Value equals the base.
        /// </summary>
        public float Value => baseValue * GetMultiplier();

        public void SetBaseValue(float value)
        {
            baseValue = value;
        }

        public void AddMultiplier(Multiplier multiplier)
        {
            multiplierList.Add(multiplier);
        }

        public void RemoveMultiplier(Multiplier multiplier)
        {
            // Matches by reference, so keep the instance you added; one added twice needs two
            // removals.
            multiplierList.Remove(multiplier);
        }

        public void ClearMultiplier()
        {
            multiplierList.Clear();
        }

        float GetMultiplier()
        {
            float multiplier = 1f;

            foreach (var m in multiplierList)
            {
                multiplier *= m.Value;
            }

            return multiplier;
        }

    }

}
