/*
 * Shot-power field item that always uses the PowerUp_ShotPower ID and the PowerUp kind, taking
 * only its category number from the row. It reads a duration, a shot gauge multiplier and a gauge
 * consumption multiplier from the row's parameter pairs.
 */
using System.Globalization;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ショットの威力上昇フィールドアイテム
    /// </summary>
    [System.Serializable]
    public class FieldItemShotPowerUp : FieldItemData
    {
        public float Time => time;
        public float ShotGaugeMultiplier => shotGaugeMultiplier;
        public float GaugeConsumeMultiplier => gaugeConsumeMultiplier;

        [SerializeField]
        private float time;
        [SerializeField]
        private float shotGaugeMultiplier;
        [SerializeField]
        private float gaugeConsumeMultiplier;

        public FieldItemShotPowerUp(FieldItemExcelRow excelData) : base(ItemID.PowerUp_ShotPower, FieldItemType.PowerUp, excelData.categoryNumber)
        {
            // A field whose key is absent from the parameters keeps its default of 0.
            var parameters = excelData.ParametersToKeyValuePairs();
            foreach (var pair in parameters)
            {
                var key = pair.Key;
                var value = pair.Value;
                // Keys must match exactly, including case. Other keys are ignored, and for a
                // repeated key the last line wins.
                switch (key)
                {
                    case "Time":
                        // Uses the invariant culture with thousands separators allowed, so
                        // "2,500.5" gives 2500.5. A failed parse writes 0 to the field, and
                        // continue then acts like break.
                        if (!float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.time))
                        {
                            continue;
                        }
                        break;
                    case "ShotGaugeMultiplier":
                        if (!float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.shotGaugeMultiplier))
                        {
                            continue;
                        }
                        break;
                    case "GaugeConsumeMultiplier":
                        // The same parsing rules apply here, so a value such as "x" resets
                        // gaugeConsumeMultiplier to 0.
                        if (!float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.gaugeConsumeMultiplier))
                        {
                            continue;
                        }
                        break;
                }
            }
        }
    }
}
