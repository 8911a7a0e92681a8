/*
 * Asset that scales an enemy's freeze resistance by a multiplier chosen per difficulty.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/Enemy/EnemyDifficultyFreezeResistRatio")]
    public class EnemyDifficultyFreezeResistRatio : ScriptableObject
    {
        [SerializeField] float easy = .5f;
        [SerializeField] float normal = 1f;
        [SerializeField] float hard = 1.5f;

        public float CalculateFreezeResist(float freezeResist, DifficultyType difficulty)
        {
            // Example: resistance 10 becomes 15 on Hard and 5 on Easy with the default ratios.
            return RatioFromDifficulty(difficulty) * freezeResist;
        }

        private float RatioFromDifficulty(DifficultyType difficulty)
        {
            switch (difficulty)
            {
                case DifficultyType.Easy:
                    return easy;
                case DifficultyType.Normal:
                    return normal;
                case DifficultyType.Hard:
                    return hard;
                // Any other difficulty value leaves the resistance unchanged.
                default:
                    return 1;
            }
        }
    }
}
