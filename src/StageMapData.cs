/*
 * A serializable record that ties a world and stage number to a StageMap prefab. The constructor
 * sets the numbers, and SetPrefab fills in the prefab afterwards.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class StageMapData : IStageMapData
    {
        [SerializeField] private int world;
        [SerializeField] private int stage;
        [SerializeField] private StageMap stageMapPrefab;

        public int World => world;
        public int Stage => stage;
        public StageMap StageMapPrefab => stageMapPrefab;

        public StageMapData(int world, int stage)
        {
            this.world = world;
            this.stage = stage;
        }

        public void SetPrefab(StageMap prefab)
        {
            stageMapPrefab = prefab;
        }
    }
}
