/*
 * Maps enemy IDs to the text entry keys for their names through a serialized list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class EnemyData : IEnemyData
    {
        public EnemyID EnemyID => enemyID;
        public string NameEntryKey => nameEntryKey;

        [SerializeField] private EnemyID enemyID;
        [SerializeField] private string nameEntryKey;
    }

    [CreateAssetMenu(fileName = "EnemyMasterData", menuName = "Gardador/SBW/EnemyMasterData")]
    public class EnemyMasterData : ScriptableObject, IEnemyMasterData
    {
        /// <summary>
        /// Searches the list in order and returns the first matching entry's key, or null when the
        /// ID has no entry; later duplicates of an ID are never reached.
        /// </summary>
        public string GetNameEntryKey(EnemyID enemyID) =>
            dataList.Find(x => x.EnemyID == enemyID)?.NameEntryKey;
        
        [SerializeField] private List<EnemyData> dataList = new List<EnemyData>();
    }
}
