/*
 * One imported sound item row: its category number and raw ID text.
 */
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// サウンドアイテムのエクセルに対応するデータクラス
    /// </summary>
    [Serializable]
    public class SoundItemExcelRow
    {
        public int categoryNumber;
        public string id;
    }
}
