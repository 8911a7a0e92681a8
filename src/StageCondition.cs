/*
 * Holds one stage's saved progress for consecutive clears: world and stage numbers, high score,
 * clear count and the Winda flag, all serialized by Unity. Clear count drives both the succeeded
 * and first-clear checks. SetHighScore overwrites the stored value without comparing it to the old
 * one, so callers must decide whether a score is higher.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージの連続クリアに使用する情報
    /// </summary>
    [Serializable]
    public class StageCondition
    {
        [SerializeField] int world;

        [SerializeField] int stage;

        [SerializeField] int highScore;

        [SerializeField] int clearCount;

        [SerializeField] bool isSucceededWithWinda;

        public int World => world;
        public int Stage => stage;
        public int HighScore => highScore;
        public int ClearCount => clearCount;
        /// <summary>
        /// Only exactly one clear counts as first; at 0 or at 2 and more this is false.
        /// </summary>
        public bool IsFirstClear => ClearCount == 1;
        public bool IsSucceeded => clearCount > 0;
        public bool IsSucceededWithWinda => isSucceededWithWinda;

        /// <summary>
        /// Copies every field, so the copy can be changed without touching the source.
        /// </summary>
        public StageCondition(StageCondition stageCondition)
        {
            world = stageCondition.world;
            stage = stageCondition.stage;
            highScore = stageCondition.highScore;
            clearCount = stageCondition.clearCount;
            isSucceededWithWinda = stageCondition.IsSucceededWithWinda;
        }

        /// <param name="world">ワールド数</param>
        /// <param name="stage">ステージ数</param>
        public StageCondition(int world, int stage)
        {
            this.world = world;
            this.stage = stage;
        }

        /// <summary>
        /// ハイスコアの登録
        /// </summary>
        /// <param name="score">スコア</param>
        public void SetHighScore(int score)
        {
            highScore = score;
        }

        /// <summary>
        /// 「ステージ開始　<->　クリア」等のイベント発生回数
        /// </summary>
        public void AddClearCount()
        {
            SetClearCount(clearCount + 1);
        }

        public void SetClearCount(int value)
        {
            // Negative values become 0, e.g. SetClearCount(-3) stores 0, so IsSucceeded turns true
            // only after a positive count.
            clearCount = Mathf.Clamp(value, 0, int.MaxValue);
        }

        /// <param name="value">ウィンダによってクリアしたか</param>
        public void SetIsSucceededWithWinda(bool value)
        {
            isSucceededWithWinda = value;
        }
    }
}
