/*
 * Completes every active defeat-all-enemies mission at once. On each enemy-defeat event it checks
 * the enemy list, and when the remaining count is zero or below, all active conditions go to the
 * removal list, are marked succeeded and done, are removed and are reported finished. The filter
 * reads only the enemy count; the game state is not checked here.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// マップ上の敵を全滅ミッションの実行管理クラス
    /// </summary>
    public class MissionDefeatAllEnemyUpdater : MissionUpdater<MissionDefeatAllEnemyCondition>, IInitializable, IDisposable
    {
        [Inject]
        private IDefeatEnemyEvent defeatEnemyEvent;
        [Inject]
        private IEnemyList enemyList;

        /// <summary>
        /// ミッションの種類
        /// </summary>
        public override MissionContents ContentsType => MissionContents.DefeatAllEnemy;

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // 敵を倒すイベント処理登録
            defeatEnemyEvent.OnTriggered
                .Where(_ => this.enemyList.EnemyCount.Value <= 0)
                .Subscribe(_ => {
                    // Every active condition is collected, since this mission type keeps no
                    // progress of its own; the enemy count alone decides success.
                    foreach (var condition in this.conditionList)
                    {
                        this.removeList.Add(condition);
                    }

                    foreach (var condition in this.removeList)
                    {
                        condition.SetIsSucceed(true);
                        condition.SetIsDone(true);
                        this.conditionList.Remove(condition);
                        this.missionEvent.NotifyFinished(condition.Data);
                    }
                    this.removeList.Clear();
                })
                .AddTo(disposables);
        }

        /// <summary>
        /// 開放時処理
        /// </summary>
        public override void Dispose()
        {
            // Base cleanup runs first, then the injected enemy-list and defeat-event references
            // are cleared.
            base.Dispose();

            // 各クラスの参照を解除
            this.enemyList = null;
            this.defeatEnemyEvent = null;
        }

    }
}
