/*
 * Builds a survival mission whose only parameter is the time limit; that same limit, truncated to
 * a whole number, becomes description argument "0".
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace Gardador.SBW
{
    /// <summary>
    /// 固定の経過時間、生存しているか条件を持つミッションデータ
    /// </summary>
    [Serializable]
    public class MissionSurviveFixedTime : MissionData
    {
        public MissionSurviveFixedTime(StageMissionExcelRow excelData) : base(excelData)
        {
            // ミッション固有の条件を設定する
            var keyValues = excelData.ParametersToKeyValuePairs();
            foreach (var pair in keyValues)
            {
                var key = pair.Key;
                var param = pair.Value;
                // A missing or unparsable "Time" leaves limitTime at 0, which HasTimeLimit reads
                // as no limit.
                switch (key)
                {
                    case "Time":
                        float.TryParse(param, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out limitTime);
                        break;
                }
            }

            // The cast drops the fraction, e.g. Time=90.7 shows 90. It has to come after the loop
            // to see the parsed value.
            var missionDescriptionArgs = new Dictionary<string, object>()
            {
                { "0", new IntVariable(){ Value = (int)limitTime}},
            };
            missionDescriptionData = new MissionDescriptionData("Ingame_MissionSurviveFixedTime", missionDescriptionArgs);

            //ミッションタイプを設定
            contentsType = MissionContents.SurviveFixedTime;
        }
    }
}
