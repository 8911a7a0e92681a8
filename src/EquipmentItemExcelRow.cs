/*
 * One imported equipment row, with the equipment kind, parts and prefab name kept as raw strings.
 */
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// 装備アイテムのエクセルに対応するデータクラス
    /// </summary>
    [Serializable]
    public class EquipmentItemExcelRow
    {
        public int categoryNumber;
        public string id;
        public string equipmentType;
        public string parts;
        public string prefabName;
    }
}
