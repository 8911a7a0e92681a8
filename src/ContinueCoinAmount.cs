/*
 * Serializable row that pairs a world number with three per-difficulty coin amounts.
 * ContinueCoinAmountSettings finds a row by World and then asks it for the amount that matches a
 * difficulty.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class ContinueCoinAmount
    {
        [SerializeField]
        private int world;

        [SerializeField]
        private int requiredAmountEasy;

        [SerializeField]
        private int requiredAmountNormal;

        [SerializeField]
        private int requiredAmountHard;

        public int World
        {
            get
            {
                return world;
            }
        }

        public int GetRequiredAmount(DifficultyType difficulty)
        {
            switch(difficulty)
            {
                case DifficultyType.Easy: return requiredAmountEasy;
                case DifficultyType.Normal: return requiredAmountNormal;
                case DifficultyType.Hard: return requiredAmountHard;
                // Any DifficultyType other than Easy, Normal and Hard throws instead of falling
                // back to an amount, so a new difficulty also needs a field and a case here.
                default: throw new NotImplementedException("不正な難易度です");
            }
        }
    }
}
