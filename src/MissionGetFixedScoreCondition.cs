using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ○○点以上取るミッション
    /// </summary>
    public class MissionGetFixedScoreCondition : MissionCondition
    {
        /// <summary>
        /// 目標にするスコア
        /// </summary>
        public int TargetScore { get; private set; }

        /// <summary>
        /// 現在のスコア
        /// </summary>
        public int Current { get; set; }

        /// <summary>
        /// ミッション設定
        /// </summary>
        /// <param name="data"></param>
        public override void GenerateContents(MissionData mission)
        {
            Data = mission;
            var data = mission as MissionGetFixedScore;
            // Only score gained after the mission starts counts toward TargetScore; Current holds
            // that gain.
            TargetScore = data.Score;
        }

        /// <summary>
        /// 値のリセット
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // Clearing Current makes a restarted mission count again from zero, not from the
            // earlier progress.
            Current = 0;
        }
    }
}
