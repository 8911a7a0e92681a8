/*
 * Keeps one score per player ID and publishes two reactive totals. TotalScore is the clamped sum
 * and updates at once on every change. CountUpTotalScore is moved toward that total by a
 * two-second DOTween tween for display. AddScore and Reset are the only writers, and both
 * recompute the total from the whole dictionary.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using DG.Tweening;

namespace Gardador.SBW
{
    /// <summary>
    /// スコアサービス
    /// </summary>
    public class StageScore : IStageScoreSetter, IStageScore
    {
        public IReadOnlyReactiveProperty<int> TotalScore => totalScore;
        public IReadOnlyReactiveProperty<int> CountUpTotalScore => countUpTotalScore;
        public static readonly int ScoreMax = 99999999;
        /// <summary>
        /// 指定したプレイヤーIDのスコアを取得する
        /// </summary>
        public int GetScore(int playerID)
        {                        
            if(scoreDicrionary.TryGetValue(playerID,out var score))
            {
                return score.Score;
            }else
            {
                return 0;
            }
        }

        /// <summary>
        /// スコアを追加する
        /// </summary>
        public void AddScore(int playerID, int value)
        {
            if (scoreDicrionary.TryGetValue(playerID, out var score))
            {
                SetScore(playerID, score.Score + value);
            }
            else
            {
                // An unknown player starts from 0, so the first addition is stored as given,
                // negative values included.
                SetScore(playerID, value);
            }
            // Each call kills any running tween and starts a new one from the number currently
            // shown, so rapid additions keep counting on from the displayed value instead of
            // jumping.
            CountUp(totalScore.Value);
        }

        /// <summary>
        /// スコアをリセットする
        /// </summary>
        public void Reset()
        {
            scoreDicrionary.Clear();
            UpdateTotalScore();
            // The displayed count is zeroed at once, and the tween is then killed without
            // completing, so it does not write its target afterward.
            countUpTotalScore.Value = 0;
            countupTweener.Kill();
        }

        private void SetScore(int playerID,int value)
        {
            if(!scoreDicrionary.TryGetValue(playerID,out var score))
            {
                score = new PlayerScore();
                scoreDicrionary.Add(playerID, score);
            }
            score.SetScore(value);
            UpdateTotalScore();
        }

        private void UpdateTotalScore()
        {
            var total = 0;
            foreach(var dicPair in scoreDicrionary)
            {
                total += dicPair.Value.Score;
            }
            // Only the sum is clamped; per-player scores are stored as added. For example, two
            // players at 60,000,000 each show 99,999,999, and a negative sum shows 0.
            totalScore.Value = Mathf.Clamp(total, 0, ScoreMax);
        }

        /// <summary>
        /// カウントアップ演出
        /// </summary>
        private void CountUp(int scoreTo)
        {
            countupTweener.Kill();
            countupTweener = DOTween.To(() => countUpTotalScore.Value, value => countUpTotalScore.Value = value, scoreTo, countUpDuration);
        }

        private Tweener countupTweener;
        /// <summary>
        /// プレイヤーごとのスコア
        /// </summary>
        private readonly Dictionary<int, PlayerScore> scoreDicrionary = new Dictionary<int, PlayerScore>();
        /// <summary>
        /// プレイヤー総合計スコア
        /// </summary>
        private readonly ReactiveProperty<int> totalScore = new ReactiveProperty<int>(0);
        private readonly ReactiveProperty<int> countUpTotalScore = new ReactiveProperty<int>(0);
        /// <summary>
        /// カウントアップにかかる時間
        /// </summary>
        private static readonly float countUpDuration = 2;
    }
}
