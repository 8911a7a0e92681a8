/*
 * Imported spreadsheet rows in an asset: each LotTable row holds a table ID, an item ID kept as a
 * string, and a rate, while SpawnCountTable holds per-table spawn counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class PresentBoxLotExcelRow
    {
        public string tableID;
        public string itemID;
        public float rate;
    }

    [ExcelAsset]
    public class PresentBoxLotExcelTable : ScriptableObject
    {
        public List<PresentBoxLotExcelRow> LotTable = new List<PresentBoxLotExcelRow>();
        public List<PresentBoxSpawnCountExcelRow> SpawnCountTable = new List<PresentBoxSpawnCountExcelRow>();
    }
}
