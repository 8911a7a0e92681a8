/*
 * Completes score missions by adding each score gain made during Playing to every active
 * condition's own total until that total reaches the target. Gains are the differences between
 * consecutive distinct TotalScore values; drops and zero changes are ignored.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ○○点以上取るミッションの実行管理クラス
    /// </summary>
    public class MissionGetFixedScoreUpdater : MissionUpdater<MissionGetFixedScoreCondition>, IInitializable, IDisposable
    {
        [Inject]
        private IStageScore scoreCounter;

        /// <summary>
        /// ミッションの種類
        /// </summary>
        public override MissionContents ContentsType => MissionContents.GetFixedScore;

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // スコア加算が値の変化を取る
            scoreCounter.TotalScore
                .DistinctUntilChanged()
                .Pairwise()
                .Where(_ => this.gameState.Current.Value == GameState.Playing)
                .Select(pair => pair.Current - pair.Previous)
                .Where(addScore => 0 < addScore)
                .Subscribe(addScore => { 
                    // 現在のスコア達成度にスコアを加算
                    foreach (var condition in conditionList)
                    {
                        // Example: the total goes 100, 250, 300; the gains of 150 and 50 bring a
                        // condition from 0 to 200, which completes a target of 200 on the second
                        // gain. Pairwise emits nothing for the first value. Pairs formed outside
                        // Playing are filtered out but still move the baseline, so those gains are
                        // never added.
                        condition.Current += addScore;

                        if (condition.TargetScore <= condition.Current)
                        {
                            removeList.Add(condition);
                        }
                    }

                    // 達成済みのコンディションをリストから削除
                    foreach (var condition in removeList)
                    {
                        condition.SetIsSucceed(true);
                        condition.SetIsDone(true);
                        conditionList.Remove(condition);
                        this.missionEvent.NotifyFinished(condition.Data);
                    }
                    removeList.Clear();
                })
                .AddTo(disposables);
        }
    }
}
