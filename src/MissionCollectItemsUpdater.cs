/*
 * Tracks collect-item missions: each field item pickup made while the game is in the Playing state
 * is passed to every active condition, and conditions that report completion are marked succeeded
 * and done, dropped from the active list and announced as finished. Completed conditions are first
 * gathered into the inherited removal list, so the active list is not modified while it is being
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// フィールドアイテム取得ミッションの実行管理クラス
    /// </summary>
    public class MissionCollectItemsUpdater : MissionUpdater<MissionCollectItemsCondition>
    {
        [Inject]
        private IFieldItemPickUpEvent itemPickUpEvent;

        /// <summary>
        /// ミッションの種類
        /// </summary>
        public override MissionContents ContentsType => MissionContents.CollectItems;

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // フィールドアイテムをプレイヤーが取得したときに実行　
            itemPickUpEvent.OnTriggered
                .Where(_ => this.gameState.Current.Value == GameState.Playing)
                .Subscribe(pickedUpItemID => {
                    // 取得アイテムの種類が一致したら
                    foreach (var condition in this.conditionList)
                    {
                        // The condition receives the picked item ID; whether that item counts
                        // toward it is decided inside the condition.
                        condition.UpdateCollectCount(pickedUpItemID);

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
                        this.missionEvent.NotifyFinished(condition.Data);
                    }
                    // Cleared so the next pickup starts with an empty removal list; otherwise
                    // conditions already finished would be processed again.
                    removeList.Clear();
                })
                .AddTo(disposables);
        }
    }
}
