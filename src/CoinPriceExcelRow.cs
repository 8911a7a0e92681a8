/*
 * One imported coin price row: an item type and its coin price in each of worlds 1 to 6.
 */
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージコインエクセルの行情報
    /// </summary>
    [Serializable]
    public class CoinPriceExcelRow
    {
        public ItemType ItemType;
        public int worldMap1;
        public int worldMap2;
        public int worldMap3;
        public int worldMap4;
        public int worldMap5;
        public int worldMap6;
    }
}
