/*
 * One imported picture item row: its category number and raw ID text.
 */
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// ピクチャーアイテムのエクセルに対応するデータクラス
    /// </summary>
    [Serializable]
    public class PictureItemExcelRow
    {
        public int categoryNumber;
        public string id;
    }
}
