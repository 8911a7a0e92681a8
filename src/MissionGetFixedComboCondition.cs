/*
 * Stores a combo mission's data and its target combo count; the count is read from the mission
 * data, cast to MissionGetFixedCombo, when contents are generated.
 */
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// 一回の投球軌道で固定コンボを満たすことのミッション
    /// </summary>
    public class MissionGetFixedComboCondition : MissionCondition
    {
        /// <summary>
        /// 目標とするコンボ数
        /// </summary>
        public int TargetCombo { get; private set; }

        /// <summary>
        /// ミッション設定
        /// </summary>
        /// <param name="data"></param>
        public override void GenerateContents(MissionData mission)
        {
            Data = mission;
            var data = mission as MissionGetFixedCombo;
            TargetCombo = data.Combo;
        }
    }
}
