/*
 * One mission row from the stage spreadsheet, kept as raw cell text and flags, plus a parser that
 * turns the multi-line parameters cell into key, value and count entries.
 */
using System;

namespace Gardador.SBW
{
    [Serializable]
    public class StageMissionExcelRow
    {
        public string id;
        public int area;
        public string missionType;
        public string contents;
        public string parameters;
        public int spawnWave;
        public bool isActiveOnStart;
        public bool isOneChance;
        public bool isFreeMission;
        public bool isSecretMission;
        public bool isNoDamageMission;
        public string unlockMissions;
        public string rewardGoldPresentBox;
        public string rewardAlternativeBoxTable;
        public string rewardKeyItems;
        public string rewardPresentBoxTable;

        /// <summary>
        /// パラメータの記載内容をKeyとValuleのペアに書き換えて取得
        /// </summary>
        public MissionParameterKeyValuePair[] ParametersToKeyValuePairs()
        {
            // A null cell yields an empty array. Blank lines are dropped, so each remaining line
            // must hold both a key and a value.
            var values = parameters?.Split('\n', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            var results = new MissionParameterKeyValuePair[values.Length];
            for (int i = 0; i < results.Length; i++)
            {
                // The line is split on ':' with empty pieces dropped, so "Enemy:Slime@3" gives key
                // "Enemy" and value "Slime@3". Text after a second ':' is ignored, and a line with
                // no value makes keyValues[1] throw IndexOutOfRangeException.
                var keyValues = values[i].Split(':', StringSplitOptions.RemoveEmptyEntries);
                var key = keyValues[0];
                var value = keyValues[1];
                var count = 1;
                // An '@' suffix sets the count, so "Slime@3" becomes value "Slime" with count 3.
                // Without a suffix the count stays 1, and a non-numeric suffix makes int.Parse
                // throw FormatException.
                if (value.Contains('@'))
                {
                    var countValues = value.Split('@', StringSplitOptions.RemoveEmptyEntries);
                    value = countValues[0];
                    count = int.Parse(countValues[1]);
                }
                results[i] = new MissionParameterKeyValuePair(key, value, count);
            }
            return results;
        }
    }

    public class MissionParameterKeyValuePair
    {
        /// <summary>パラメータキー</summary>
        public string Key { get; private set; }
        /// <summary>パラメータバリュー</summary>
        public string Value { get; private set; }
        /// <summary>パラメータ数</summary>
        public int Count { get; private set; }

        public MissionParameterKeyValuePair(string key, string value, int count)
        {
            this.Key = key;
            this.Value = value;
            this.Count = count;
        }
    }
}
