/*
 * Speed-up field item that always uses the PowerUp_MoveSpeed ID and the PowerUp kind, taking only
 * its category number from the row. Its duration and speed multiplier come from the row's
 * parameter pairs, and any absent key leaves its field at 0.
 */
using System.Globalization;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 移動速度上昇フィールドアイテム
    /// </summary>
    [System.Serializable]
    public class FieldItemMoveSpeedUp : FieldItemData
    {
        public float Time => time;
        public float MoveSpeedMultiplier => moveSpeedMultiplier;

        [SerializeField]
        private float time;
        [SerializeField]
        private float moveSpeedMultiplier;

        public FieldItemMoveSpeedUp(FieldItemExcelRow excelData) : base(ItemID.PowerUp_MoveSpeed, FieldItemType.PowerUp, excelData.categoryNumber)
        {
            FieldItemParameterKeyValuePair[] parameters = excelData.ParametersToKeyValuePairs();
            foreach (FieldItemParameterKeyValuePair pair in parameters)
            {
                var key = pair.Key;
                var value = pair.Value;
                // Unknown keys are ignored, and a repeated key overwrites the earlier value, so
                // the last line wins.
                switch (key)
                {
                    case "Time":
                        // Parses with the invariant culture and allows thousands separators, so
                        // "1,000" gives 1000. On failure TryParse writes 0 to the field, and
                        // continue moves to the next pair just as break would.
                        if (!float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.time))
                        {
                            continue;
                        }
                        break;
                    case "MoveSpeedMultiplier":
                        if (!float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.moveSpeedMultiplier))
                        {
                            continue;
                        }
                        break;
                }
            }
        }
    }
}
