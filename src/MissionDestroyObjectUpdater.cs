/*
 * Feeds each obstacle destruction made during Playing to every active destroy-objects condition.
 * Conditions whose counters are all satisfied are marked succeeded and done, removed from the
 * active list and reported finished. They are gathered first and removed in a second loop, so the
 * active list is not changed during enumeration.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ○○を○体、こわすミッションの実行管理クラス
    /// </summary>
    public class MissionDestroyObjectUpdater : MissionUpdater<MissionDestroyObjectCondition>, IInitializable, IDisposable
    {
        [Inject]
        private IDestroyObstacleEvent destroyObstacleEvent;

        /// <summary>
        /// ミッションの種類
        /// </summary>
        public override MissionContents ContentsType => MissionContents.DestroyObject;

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // 障害物が破壊されたイベント処理登録
            destroyObstacleEvent.OnTriggered
                .Where(_ => this.gameState.Current.Value == GameState.Playing)
                .Subscribe(id => {
                    foreach (var condition in conditionList)
                    {
                        // One destruction event can advance several missions, since every active
                        // condition counts the same obstacle ID.
                        condition.NotifyDestroyed(id);

                        if (condition.IsCompleted())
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
                        missionEvent.NotifyFinished(condition.Data);
                    }
                    removeList.Clear();
                })
                .AddTo(disposables);
        }
    }
}
