/*
 * Stores one FieldItemLotTable as an editor-assigned asset and exposes it read-only through
 * IBumperItemTableData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/Gimmicks/BumperItemTable")]
    public class BumperItemTableData : ScriptableObject, IBumperItemTableData
    {
        [SerializeField]
        private FieldItemLotTable table;

        public FieldItemLotTable Table { get { return table; } }
    }
}
