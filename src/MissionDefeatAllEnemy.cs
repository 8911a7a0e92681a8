/*
 * Defeat-all-enemies mission built from a stage mission row. It reads only a time limit and gives
 * the description no arguments.
 */
using System;
using System.Globalization;

namespace Gardador.SBW
{
    /// <summary>
    /// ミッションデータ
    /// </summary>
    [System.Serializable]
    public class MissionDefeatAllEnemy : MissionData
    {
        /// <summary>
        /// ミッションデータ
        /// </summary>
        /// <param name="excelData"></param>
        public MissionDefeatAllEnemy(StageMissionExcelRow excelData) : base(excelData)
        {
            foreach (var pair in excelData.ParametersToKeyValuePairs())
            {
                var key = pair.Key;
                var value = pair.Value;
                switch (key)
                {
                    case "Time":
                        // Only the Time key is read, and other keys are ignored. A value that
                        // fails to parse sets limitTime to 0.
                        float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.limitTime);
                        break;
                }
            }

            // The description gets null instead of an argument dictionary.
            this.missionDescriptionData = new MissionDescriptionData(
                "Ingame_MissionDefeatAllEnemy",
                null);

            this.contentsType = MissionContents.DefeatAllEnemy;
        }
    }
}
