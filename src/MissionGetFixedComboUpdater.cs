/*
 * Completes combo missions when the hit-combo count reaches their target during Playing. Each
 * distinct change of the count is checked against every active condition, and those met are marked
 * succeeded and done, removed and reported finished.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 一回の投球軌道で固定コンボを満たすことのミッションの実行管理クラス
    /// </summary>
    public class MissionGetFixedComboUpdater : MissionUpdater<MissionGetFixedComboCondition>, IInitializable, IDisposable
    {
        [Inject]
        private IHitCombo comboCounter;

        /// <summary>
        /// ミッションの種類
        /// </summary>
        public override MissionContents ContentsType => MissionContents.GetFixedCombo;

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // コンボが行われたイベント処理登録
            comboCounter.Count
                .DistinctUntilChanged()
                .Where(_ => this.gameState.Current.Value == GameState.Playing)
                .Subscribe(_ => {
                    // The count is read back from the counter property rather than taken from the
                    // notification argument.
                    var count = this.comboCounter.Count.Value;
                    foreach (var condition in conditionList)
                    {
                        // Reaching or passing the target both count. Example: with a target of 5
                        // and a combo rising 3, 4, 6, the mission completes on 6; a drop back to 0
                        // completes nothing.
                        if (condition.TargetCombo <= count)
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
