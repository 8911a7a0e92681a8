using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 特能アイテムのエクセルに対応するデータクラス
    /// </summary>
    [Serializable]
    public class AbilityItemExcelRow
    {
        public int categoryNumber;
        public string id;
        public string abilityType;
        public string parameters;

        /// <summary>
        /// Splits text like "Key:Value" lines into pairs. A null or empty string gives an empty
        /// array.
        /// </summary>
        public AbilityItemParameterKeyValuePair[] ParametersToKeyValuePairs()
        {
            var t = parameters?.Split('\n', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            var pairs = new AbilityItemParameterKeyValuePair[t.Length];

            for (int i = 0; i < pairs.Length; i++)
            {
                // A line without a colon or value leaves one element and gets an empty value;
                // any text after a second colon is dropped.
                string[] s = t[i].Split(':', StringSplitOptions.RemoveEmptyEntries);
                var key = s[0];
                var value = s.Length > 1 ? s[1] : string.Empty;
                pairs[i] = new AbilityItemParameterKeyValuePair(key,value);
            }

            return pairs;
        }
    }

    /// <summary>
    /// One key and value from a parameter line, both kept as raw strings.
    /// </summary>
    public class AbilityItemParameterKeyValuePair
    {
        public string Key { get; private set; }
        public string Value { get; private set; }

        public AbilityItemParameterKeyValuePair(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }
    }
}
