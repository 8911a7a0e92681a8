/*
 * Builds a checkpoint mission. The parameter pairs set the checkpoint wave and the time limit, and
 * the description receives the fixed text "CheckPoint" as argument "0" rather than the wave
 * number.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// チェックポイントに到達しているか条件を持つミッションデータ
    /// </summary>
    [Serializable]
    public class MissionReachCheckPoint : MissionData
    {
        /// <summary> 条件となるチェックポイントのWave数 </summary>
        [SerializeField] private int checkPointWave;
        public int CheckPointWave => checkPointWave;

        public MissionReachCheckPoint(StageMissionExcelRow excelData) : base(excelData)
        {
            // ミッション固有の条件を設定する
            var condParams = excelData.ParametersToKeyValuePairs();
            foreach (var pair in condParams)
            {
                var condType = pair.Key;
                var param = pair.Value;
                // Only "Wave" and "Time" are read and other keys are skipped. A repeated key keeps
                // its last value, and a failed parse leaves 0.
                switch (condType)
                {
                    case "Wave":
                        int.TryParse(param, out checkPointWave);
                        break;
                    case "Time":
                        float.TryParse(param, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out limitTime);
                        break;
                }
            }

            // This argument does not depend on any parsed value, so every checkpoint mission gets
            // the same description argument.
            var missionDescriptionArgs = new Dictionary<string, object>()
            {
                { "0", "CheckPoint" },
            };
            missionDescriptionData = new MissionDescriptionData("Ingame_MissionReachCheckPoint", missionDescriptionArgs);

            //ミッションタイプを設定
            contentsType = MissionContents.ReachCheckPoint;
        }
    }
}
