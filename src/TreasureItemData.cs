/*
 * Treasure item data: only the ItemData fields, typed Treasure, with the row's category.
 */
using System;

namespace Gardador.SBW
{
    [Serializable]
    public class TreasureItemData : ItemData
    {
        public TreasureItemData(ItemID id,TreasureItemExcelRow excelRow) : base(id, ItemType.Treasure, excelRow.categoryNumber)
        {
           
        }
    }
}
