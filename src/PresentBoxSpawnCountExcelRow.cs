/*
 * One imported row: a table ID string and its spawn count.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class PresentBoxSpawnCountExcelRow
    {
        public string tableID;
        public int spawnCount;
    }
}
