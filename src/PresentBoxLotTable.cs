/*
 * A FieldItemLotTable tagged with a string table ID and a spawn count; the constructor sets only
 * the ID, so spawnCount stays 0 until SetSpawnCount runs.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class PresentBoxLotTable : FieldItemLotTable
    {
        [SerializeField] private string id;
        [SerializeField] private int spawnCount;
        
        public string ID => id;
        public int SpawnCount => spawnCount;

        public PresentBoxLotTable(string id)
        {
            this.id = id;
        }

        public void SetSpawnCount(int count) => spawnCount = count;
    }
}
