/*
 * One imported shop row: an item ID as text and its unlock world.
 */
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// ショップアイテム情報のエクセルに対応するデータクラス
    /// </summary>
    [Serializable]
    public class ShopItemExcelRow
    {
        public string id;
        public int unlockWorld;
    }
}
