/*
 * Tracks a reach-check-points mission as a required Count and a Current tally; it is complete once
 * Current is at least Count.
 */
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    // 特定チェックポイントに到着ミッション
    public class MissionReachCheckPointCondition : MissionCondition
    {
        public int Count { get; set; }

        public int Current { get; set; }

        public bool IsCompleted => Count <= Current;

        /// <summary>
        /// ミッション設定
        /// </summary>
        /// <param name="data"></param>
        public override void GenerateContents(MissionData mission)
        {
            Data = mission;
        }
    }
}
