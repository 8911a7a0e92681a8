using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// MissionDataから特定の条件の
    /// ミッションデータを取得できるインターフェース
    /// </summary>
    public interface IMissionDataRepository
    {
        /// <summary>
        /// ステージの間に挟まるミッション
        /// </summary>
        MissionData[] GetStageMissions();
        
        /// <summary>
        /// エリアの間に挟まるミッション
        /// </summary>
        IEnumerable<MissionData> GetAreaMissions();

        /// <summary>
        /// ID検索
        /// </summary>
        MissionData GetMissionFromId(string id);
    }
}
