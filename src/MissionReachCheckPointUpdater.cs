/*
 * Runs reach-check-point missions. Start sets each condition's required count from the check-point
 * wave spawner and activates it. Every check-point entry during Playing then raises the tally of
 * all active conditions, and those whose tally reaches the count are marked succeeded, removed and
 * reported finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 特定チェックポイントに到着ミッション
    /// </summary>
    public class MissionReachCheckPointUpdater : MissionUpdater<MissionReachCheckPointCondition>, IInitializable, IDisposable
    {
        [Inject]
        private ICheckPointWaveSpawner checkPointWaveSpawner;

        [Inject]
        private ICheckPointEnterEvent checkPointEnterEvent;

        /// <summary>
        /// ミッションの種類
        /// </summary>
        public override MissionContents ContentsType => MissionContents.ReachCheckPoint;

        public override void Initialize()
        {
            base.Initialize();

            // 現状の到達数を加算
            checkPointEnterEvent.OnTriggered
                .Where(_ => this.gameState.Current.Value == GameState.Playing)
                .Subscribe(checkPoint => {
                    foreach (var condition in this.conditionList)
                    {
                        // Every entry counts toward every active condition, whatever check point
                        // raised the event. Example: a Count of 3 completes on the third entry
                        // after start.
                        condition.Current++;

                        if (condition.IsCompleted)
                        {
                            removeList.Add(condition);
                        }
                    }

                    // 達成済みのコンディションをリストから削除
                    foreach (var condition in removeList)
                    {
                        condition.SetIsSucceed(true);
                        condition.SetIsDone(true);
                        this.conditionList.Remove(condition);
                        this.missionEvent.NotifyFinished(condition.Data);
                    }
                    removeList.Clear();
                })
                .AddTo(disposables);
        }

        /// <summary>
        /// ミッションを開始する
        /// </summary>
        /// <param name="mission">開始するミッション</param>
        public override void Start(MissionData mission)
        {
            // リストに追加するミッション情報をリポジトリから取得
            var condition = this.missionConditionRepository.GetCondition(mission.ID) as MissionReachCheckPointCondition;

            // すでにミッション受注している場合はスキップ
            if (this.conditionList.Contains(condition))
            {
                // A mission that is already active keeps its tally and required count; no second
                // start notice is sent.
                return;
            }

            var targetMission = mission as MissionReachCheckPoint;
            // The required count is the number of check points in the wave named by the mission
            // data.
            var count = this.checkPointWaveSpawner.GetCheckPointCount(targetMission.CheckPointWave);
            condition.Count = count;

            condition.Reset();

            // リストに追加
            conditionList.Add(condition);

            // ミッション受注を通知
            this.missionEvent.NotifyStarted(mission);
        }
    }
}
