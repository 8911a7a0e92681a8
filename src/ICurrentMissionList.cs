using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// 現在のミッションリストを取得できるインターフェイス
    /// </summary>
    public interface ICurrentMissionList
    {
        /// <summary>
        /// 解放済み連続ミッションリスト
        /// </summary>
        IReadOnlyList<MissionData> UnlockedContinuousMissions { get; }

        /// <summary>
        /// 現在のエリアのミッションリストを取得する
        /// </summary>
        IEnumerable<MissionData> GetCurrentAreaMissions();
    }
}
