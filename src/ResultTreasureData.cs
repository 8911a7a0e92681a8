/*
 * Holds the ItemData of one treasure for the treasure result page to display.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// リザルト宝箱データ
    /// </summary>
    public class ResultTreasureData : IResultTreasureData
    {
        private ItemData itemData;

        public ItemData ItemData => itemData;

        public ResultTreasureData(ItemData itemData)
        {
            this.itemData = itemData;
        }
    }
}
