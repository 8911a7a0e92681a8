/*
 * Provides the per-difficulty death-penalty spawn time, a wait time and a distance from the
 * player. GetSpawnTime picks the time for the difficulty, and the curse-ability time can lengthen
 * it.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/DeathPenaltySpawn")]
    public class DeathPenaltySpawnSettings : ScriptableObject
    {
        [SerializeField]
        [Header("Easy")]
        private float spawnTimeEasy = 600f;

        [SerializeField]
        [Header("Normal")]
        private float spawnTimeNormal = 600f;

        [SerializeField]
        [Header("Hard")]
        private float spawnTimeHard = 600f;

        /// <summary>
        /// This value can only raise the result. GetSpawnTime takes the larger of this and the
        /// difficulty's time, so a value below that time has no effect.
        /// </summary>
        [SerializeField]
        [Header("呪い装備時(各難易度の時間と比較して長い方を優先)")]
        private float spawnTimeEquippedCurseAbility = 600f;

        [SerializeField]
        private float spawnWaitTime = 30f;

        [SerializeField]
        private float spawnDistanceFromPlayer = 5f;

        public float SpawnWaitTime
        {
            get
            {
                return spawnWaitTime;
            }
        }

        public float SpawnDistanceFromPlayer
        {
            get
            {
                return spawnDistanceFromPlayer;
            }
        }

        /// <summary>
        /// 指定した状態に対応したオニ出現時間を取得する
        /// </summary>
        public float GetSpawnTime(DifficultyType difficulty, bool isEquippedCurseAbility)
        {
            // An unknown difficulty throws here, before the curse comparison is reached.
            float ret = difficulty switch
            {
                DifficultyType.Easy => spawnTimeEasy,
                DifficultyType.Normal => spawnTimeNormal,
                DifficultyType.Hard => spawnTimeHard,
                _ => throw new System.NotImplementedException("不正な難易度です")
            };

            // For example, Normal at 600 with this field at 900 gives 900, while this field at 300
            // leaves the result at 600.
            if( isEquippedCurseAbility )
            {
                ret = Mathf.Max(ret, spawnTimeEquippedCurseAbility);
            }

            return ret;
        }
    }
}
