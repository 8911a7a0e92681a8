/*
 * Asset holding the imported shop rows, each an item ID string with its unlock world number.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ショップアイテム情報のエクセルに対応するアセット
    /// </summary>
    [ExcelAsset]
    public class ShopItemListExcelTable : ScriptableObject
    {
        public List<ShopItemExcelRow> ShopItemList = new List<ShopItemExcelRow>();
    }
}
