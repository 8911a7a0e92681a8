/*
 * Runs missions that require defeating the leader enemies of a given spawn wave. Start looks the
 * condition up in the repository, resets it and seeds its leader total from the current area's
 * wave spawner, then adds it to the active list. Afterwards, every change of the shared
 * remaining-leader count during Playing is copied into all active conditions. Any that reach zero
 * are marked succeeded, removed and reported finished.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// マップ上に出現する特定の敵を○体倒すミッションの実行管理クラス
    /// </summary>
    public class MissionDefeatSpecificEnemyUpdater : MissionUpdater<MissionDefeatSpecificEnemyCondition>, IInitializable, IDisposable
    {
        [Inject]
        private ILeaderEnemyCounter leaderEnemyCounter;
        [Inject]
        private ICurrentAreaObject currentAreaObject;

        /// <summary>
        /// ミッションの種類
        /// </summary>
        public override MissionContents ContentsType => MissionContents.DefeatSpecificEnemy;

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // リーダーの残り数が変更されたイベント処理登録
            // 同じ数の時は行わない
            leaderEnemyCounter.LeftLeaderCount
                .DistinctUntilChanged()
                .Where(_ => this.gameState.Current.Value == GameState.Playing)
                .Subscribe(leaderLeft => {
                    // 残りのミッション数更新
                    foreach (var condition in this.conditionList)
                    {
                        // The remaining count comes from the shared counter, not from the
                        // condition, so every active condition receives the same value. Example:
                        // the counter emits 3, 2, 2, 0; DistinctUntilChanged drops the repeated 2,
                        // and the 0 completes every active condition.
                        condition.LeaderLeft = leaderLeft;

                        if (condition.LeaderLeft <= 0)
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

        /// <summary>
        /// ミッションを開始する
        /// </summary>
        /// <param name="mission">開始するミッション</param>
        public override void Start(MissionData mission)
        {
            // リストに追加するミッション情報をリポジトリから取得
            var condition = this.missionConditionRepository.GetCondition(mission.ID) as MissionDefeatSpecificEnemyCondition;

            // すでにミッション受注している場合はスキップ
            if (this.conditionList.Contains(condition))
            {
                // A mission already in the active list is left as is: no reset, no recount and no
                // second start notice.
                return;
            }

            // Reset runs before the leader count is set, so the freshly computed LeaderCount and
            // LeaderLeft are the values the condition keeps.
            condition.Reset();

            // エネミーの出現ウェーブ番号からリーダーエネミーの出現数を取得、ミッションに登録
            var waveIndex = mission.EnemySpawnWave;            
            // The leader total is read from the spawner of the area that is current when the
            // mission starts, indexed by the mission's spawn wave.
            var leaderCount = this.currentAreaObject.Current.EnemyWaveSpawner.GetLeaderCount(waveIndex);
            condition.SetLeaderCount(leaderCount);

            // リストに追加
            conditionList.Add(condition);

            // ミッション受注を通知
            this.missionEvent.NotifyStarted(mission);
        }
    }
}
