/*
 * Supplies the mission data of the current stage and area, read from the stage list by way of the
 * current-area position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ミッションデータ群
    /// </summary>
    public class MissionDataRepository : IMissionDataRepository
    {
        private IStageListData stageListData;
        private ICurrentArea currentArea;

        private Dictionary<string, MissionData> dictionary = new();

        [Inject]
        public MissionDataRepository(IStageListData stageListData, ICurrentArea currentArea)
        {
            this.stageListData = stageListData;
            this.currentArea = currentArea;

            // Indexes only the missions of the stage that is current at construction, so
            // GetMissionFromId finds nothing outside that stage. A duplicate mission ID makes Add
            // throw.
            foreach (var mission in GetStageMissions())
            {
                dictionary.Add(mission.ID, mission);
            }
        }

        public MissionData GetMissionFromId(string id)
        {
            if (!dictionary.TryGetValue(id, out var mission))
            {
                return null;
            }

            return mission;
        }

        public IEnumerable<MissionData> GetAreaMissions()
        {
            // Narrows the current stage's missions to those whose Area matches the current area.
            return  GetStageMissions()?.Where(x => x.Area == currentArea.Area)
                    ?? Array.Empty<MissionData>();
        }

        public MissionData[] GetStageMissions()
        {
            // World and stage are read on every call, so results follow the current area rather
            // than its state at construction. A missing stage structure yields an empty array.
            var world = currentArea.World;
            var stage = currentArea.Stage;
            return stageListData.GetStructure(world, stage)?.MissionDatas
                   ?? Array.Empty<MissionData>();
        }
    }
}
