/*
 * Shot-range field item that always uses the PowerUp_ShotRange ID and the PowerUp kind, taking
 * only its category number from the row. It reads a duration and a range multiplier from the row's
 * parameter pairs, leaving an absent one at 0.
 */
using System.Globalization;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ショットの射程上昇フィールドアイテム
    /// </summary>
    [System.Serializable]
    public class FieldItemShotRangeUp : FieldItemData
    {
        public float Time => time;
        public float ShotRangeMultiplier => shotRangeMultiplier;

        [SerializeField]
        private float time;
        [SerializeField]
        private float shotRangeMultiplier;

        public FieldItemShotRangeUp(FieldItemExcelRow excelData) : base(ItemID.PowerUp_ShotRange, FieldItemType.PowerUp, excelData.categoryNumber)
        {
            FieldItemParameterKeyValuePair[] parameters = excelData.ParametersToKeyValuePairs();
            foreach (FieldItemParameterKeyValuePair pair in parameters)
            {
                var key = pair.Key;
                var value = pair.Value;
                // Keys other than these two are ignored, and when a key repeats, the later line's
                // value wins.
                switch (key)
                {
                    case "Time":
                        // Invariant culture with thousands separators allowed, so "1,200" gives
                        // 1200. A failed parse still overwrites the field with 0, and continue
                        // just moves to the next pair.
                        if(!float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.time))
                        {
                            continue;
                        }
                        break;
                    case "ShotRangeMultiplier":
                        if (!float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.shotRangeMultiplier))
                        {
                            continue;
                        }
                        break;
                }
            }
        }
    }
}
