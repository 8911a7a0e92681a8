using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// マップ上の敵を全滅ミッション
    /// </summary>
    public class MissionDefeatAllEnemyCondition : MissionCondition
    {
        /// <summary>
        /// ミッション設定
        /// </summary>
        /// <param name="data"></param>
        public override void GenerateContents(MissionData data)
        {
            // This mission needs no data beyond its MissionData; success is decided by the updater
            // from the enemy count.
            Data = data;
        }
    }
}
