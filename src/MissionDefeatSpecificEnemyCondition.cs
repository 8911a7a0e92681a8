using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// マップ上に出現する特定の敵を○体倒すミッション
    /// </summary>
    public class MissionDefeatSpecificEnemyCondition : MissionCondition
    {
        /// <summary>
        /// 出現ウェーブ番号
        /// </summary>
        public int SpawnWave => Data.EnemySpawnWave;

        /// <summary>
        /// リーダーエネミーの数
        /// </summary>
        public int LeaderCount { get; private set; }

        /// <summary>
        /// リーダーエネミーの残り数
        /// </summary>
        public int LeaderLeft { get; set; }

        /// <summary>
        /// ミッション設定
        /// </summary>
        /// <param name="data"></param>
        public override void GenerateContents(MissionData data)
        {
            // The leader count is not read here; Start supplies it through SetLeaderCount once the
            // wave is known.
            Data = data;
        }

        /// <summary>
        /// リーダーエネミーの出現数を計算し上限値を設定
        /// </summary>
        public void SetLeaderCount(int count)
        {
            // Both values start equal, so a wave with zero leaders starts with LeaderLeft at 0.
            LeaderCount = count;
            LeaderLeft = count;
        }
    }
}
