/*
 * An asset holding the list of stage map entries. Find returns the first entry whose world and
 * stage both match, or null when none does.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "StageMapMasterData", menuName = "Gardador/SBW/StageMapMasterData")]
    public class StageMapMasterData : ScriptableObject, IStageMapMasterData
    {
        [SerializeField] private List<StageMapData> stageMapDataList = new List<StageMapData>();

        public IStageMapData Find(int world, int stage)
        {
            return stageMapDataList.Find(x => x.World == world && x.Stage == stage);
        }
    }
}
