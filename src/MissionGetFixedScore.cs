/*
 * Builds a fixed-score mission. After the common columns are read, the parameter pairs set the
 * target score and the time limit. The parsed score is then passed as argument "0" of the
 * description.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace Gardador.SBW
{
    /// <summary>
    /// 固定のスコアに達成しているか条件を持つミッションデータ
    /// </summary>
    [Serializable]
    public class MissionGetFixedScore : MissionData
    {
        /// <summary> 目標のスコア </summary>
        [SerializeField] private int score;
        public int Score => score;

        public MissionGetFixedScore(StageMissionExcelRow excelData) : base(excelData)
        {
            // ミッション固有の条件を設定する
            var conditionParams = excelData.ParametersToKeyValuePairs();
            foreach (var pair in conditionParams)
            {
                var condType = pair.Key;
                var param = pair.Value;
                // Unknown keys are ignored, and a repeated key keeps the last value read. A failed
                // parse writes 0, so a bad "Time" value means no limit.
                switch (condType)
                {
                    case "Score":
                        int.TryParse(param, out score);
                        break;
                    case "Time":
                        float.TryParse(param, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out limitTime);
                        break;
                }
            }

            // This is built after the loop so it carries the parsed score, e.g. Score=500 gives an
            // IntVariable of 500; a missing score gives 0.
            var missionDescriptionArgs = new Dictionary<string, object>()
            {
                { "0", new IntVariable(){ Value = score}},
            };
            missionDescriptionData = new MissionDescriptionData("Ingame_MissionGetFixedScore", missionDescriptionArgs);

            //ミッションタイプを設定
            contentsType = MissionContents.GetFixedScore;
        }
    }
}
