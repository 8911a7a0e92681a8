/*
 * One imported movie item row: its category number and raw ID text.
 */
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// ムービーアイテムのエクセルに対応するデータクラス
    /// </summary>
    [Serializable]
    public class MovieItemExcelRow
    {
        public int categoryNumber;
        public string id;
    }
}
