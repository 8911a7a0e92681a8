/*
 * Combo mission built from a stage mission row. It reads the required combo count and an optional
 * time limit, then passes the combo into the description as argument "0" and sets the contents
 * type.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace Gardador.SBW
{
    /// <summary>
    /// ミッションデータ
    /// </summary>
    [System.Serializable]
    public class MissionGetFixedCombo : MissionData
    {
        public int Combo => combo;
        [SerializeField]
        private int combo;

        /// <summary>
        /// ミッションデータ
        /// </summary>
        /// <param name="excelData"></param>
        public MissionGetFixedCombo(StageMissionExcelRow excelData) : base(excelData)
        {
            foreach (var pair in excelData.ParametersToKeyValuePairs())
            {
                var key = pair.Key;
                var value = pair.Value;
                switch (key)
                {
                    case "Combo":
                        // int.TryParse here uses the current culture and plain integer style, so
                        // "1,000" fails and sets combo to 0. The continue has the same effect as
                        // break.
                        if (!int.TryParse(value, out this.combo))
                        {
                            continue;
                        }                        
                        break;
                    case "Time":
                        float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.limitTime);
                        break;
                }
            }

            var valueDit = new Dictionary<string, object>();
            // The combo is wrapped in an IntVariable from Unity Localization rather than passed as
            // a bare int.
            valueDit.Add("0", new IntVariable(){Value = this.combo});
            
            this.missionDescriptionData = new MissionDescriptionData(
                "Ingame_MissionGetFixedCombo",
                valueDit);

            this.contentsType = MissionContents.GetFixedCombo;
        }
    }
}
