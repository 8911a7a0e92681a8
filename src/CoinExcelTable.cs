/*
 * Asset holding the imported coin price rows read by CoinMasterData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [ExcelAsset]
    public class CoinExcelTable : ScriptableObject
    {
        public List<CoinPriceExcelRow> CoinPriceTable = new List<CoinPriceExcelRow>();
    }
}
