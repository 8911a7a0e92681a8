/*
 * One imported treasure item row: its category number and raw ID text.
 */
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// トレジャーアイテムのエクセルに対応するデータクラス
    /// </summary>
    [Serializable]
    public class TreasureItemExcelRow
    {
        public int categoryNumber;
        public string id;
    }
}
