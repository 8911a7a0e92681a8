/*
 * Counts survival time for active survive missions each frame in Tick, adding the frame delta to
 * every condition and completing, as succeeded, those whose time is up. Time stops accumulating
 * outside Playing and while the gift-bug count is above zero.
 */
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ○秒間生き残るミッションの実行管理クラス
    /// </summary>
    public class MissionSurviveFixedTimeUpdater : MissionUpdater<MissionSurviveFixedTimeCondition>
    {   
        /// <summary>
        /// ミッションの種類
        /// </summary>
        public override MissionContents ContentsType => MissionContents.SurviveFixedTime;

        /// <summary>
        /// 更新処理
        /// </summary>
        public override void Tick()
        {
            if (this.gameState.Current.Value != GameState.Playing)
            {
                return;
            }

            // ギフトバグポップ中はカウント計算を止める
            if (0 < this.giftbugCounter.Count.Value)
            {
                return;
            }
            
            // 時間経過
            foreach (var condition in conditionList)
            {
                // Time.deltaTime is the length of the last frame in seconds, so elapsed time grows
                // only for frames that pass both early returns.
                condition.AddElapsedTime(UnityEngine.Time.deltaTime);

                if (condition.IsTimeUp)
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
        }
    }
}
