/*
 * Asset holding the scoring rules for defeated enemies: per-enemy-type scores with a base
 * fallback, a combo bonus, and a multiplier for extra kicks on a snowball.
 */
using UnityEngine;
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// 個別撃破スコア設定要素
    /// </summary>
    [Serializable]
    public class EnemyDefeatScore
    {
        /// <summary>敵種別</summary>
        [SerializeField] private EnemyID id;
        /// <summary>個別スコア</summary>
        [SerializeField] private int score;
        /// <summary>敵種別</summary>
        public EnemyID ID => id;
        /// <summary>個別スコア</summary>
        public int Score => score;
    }

    /// <summary>
    /// スコア計算式の設定値
    /// </summary>
    [CreateAssetMenu(menuName = "SnowBros/Settings/StageScore")]
    public class StageScoreSettings : ScriptableObject, IStageScoreSettings
    {
        [SerializeField]
        private EnemyDefeatScore[] specificEnemyDefeatScores;
        [SerializeField]
        private int defeatEnemyBaseScore = 100;
        [SerializeField]
        private int healItemScore;
        [SerializeField]
        private float kickedCountMultiplier = 10f;
        /// <summary>
        /// ハニー取得時のスコア
        /// </summary>
        public int HealItemScore => healItemScore;

        /// <summary>
        /// 敵を倒した時のスコアを計算する
        /// </summary>
        public int CalculateDefeatEnemyScore(EnemyID id, Damage damage, int comboCount)
        {
            var typeScore = GetDefeatEnemyScore(id);
            // A combo count of 0 adds nothing, and the combo bonus always uses the base score,
            // even for enemies that have their own type score.
            var comboScore = defeatEnemyBaseScore * comboCount;
            var arithmeticBase = typeScore + comboScore;

            if ( damage is BallDetectDamage detectDamage )
            {
                var kickedCount = detectDamage.Ball.Condition.AdditionalKickedCount;
                // Worked example: a type score of 100, a combo of 3 and a ball kicked twice more
                // with multiplier 10 give 100 + 300 + 2000 = 2400, which is then capped at
                // ScoreMax.
                var kickedScore = Mathf.RoundToInt(typeScore * kickedCount * kickedCountMultiplier);
                arithmeticBase += kickedScore;
            }
            return Mathf.Min(arithmeticBase,StageScore.ScoreMax);
        }

        private int GetDefeatEnemyScore(EnemyID id)
        {
            // Enemies missing from the list score defeatEnemyBaseScore; if an ID appears twice,
            // the first entry wins.
            foreach(var defeatScore in specificEnemyDefeatScores)
            {
                if(defeatScore.ID == id)
                {
                    return defeatScore.Score;
                }
            }
            return defeatEnemyBaseScore;
        }
    }
}
