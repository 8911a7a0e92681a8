/*
 * Movie item data: only the ItemData fields, typed Movie, with the row's category.
 */
using System;

namespace Gardador.SBW
{
    [Serializable]
    public class MovieItemData : ItemData
    {
        public MovieItemData(ItemID id,MovieItemExcelRow excelRow) : base(id,ItemType.Movie,excelRow.categoryNumber)
        {
            
        }
    }
}
