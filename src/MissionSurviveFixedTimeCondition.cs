using UnityEngine;
using Zenject;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ○秒間生き残るミッション
    /// </summary>
    public class MissionSurviveFixedTimeCondition : MissionCondition
    {        
        /// <summary>
        /// ミッション設定
        /// </summary>
        /// <param name="data"></param>
        public override void GenerateContents(MissionData data)
        {
            // Elapsed time and the time limit are handled by the base condition through
            // AddElapsedTime and IsTimeUp.
            Data = data;
        }
    }
}
