/*
 * Serializes an array of PresentBoxLotTable, exposed as Tables, next to a serialized
 * PresentBoxLotExcelTable asset reference that no property exposes.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// プレゼント箱 抽選テーブル設定
    /// </summary>
    [CreateAssetMenu(menuName = "SnowBros/Settings/PresentBoxLotTableData")]
    public class PresentBoxLotTableData : ScriptableObject, IPresentBoxLotTableData
    {
        [SerializeField]
        private PresentBoxLotTable[] tables;

        [SerializeField] 
        private PresentBoxLotExcelTable excelTable;

        public PresentBoxLotTable[] Tables => tables;
    }
}
