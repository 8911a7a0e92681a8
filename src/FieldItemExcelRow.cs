/*
 * One imported field item row. Its parameters text is split into key-value pairs, one per line,
 * which the field item subclasses then read by key.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// フィールドアイテムのエクセルに対応するデータクラス
    /// </summary>
    [Serializable]
    public class FieldItemExcelRow
    {
        public int categoryNumber;
        public string id;
        public string fieldItemType;
        public string parameters;

        public FieldItemParameterKeyValuePair[] ParametersToKeyValuePairs()
        {
            // Blank lines are dropped, and null text gives no pairs. For example, the lines
            // "Time:10" and "MoveSpeedMultiplier:1.5" give the pairs (Time, 10) and
            // (MoveSpeedMultiplier, 1.5).
            var t = parameters?.Split('\n', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            var pairs = new FieldItemParameterKeyValuePair[t.Length];

            for (int i = 0; i < pairs.Length; i++)
            {
                string[] s = t[i].Split(':', StringSplitOptions.RemoveEmptyEntries);
                var key = s[0];
                // Each line needs a value after its colon; otherwise s has one element and this
                // throws IndexOutOfRangeException. Any text after a second colon is dropped.
                var value = s[1];
                pairs[i] = new FieldItemParameterKeyValuePair(key, value);
            }

            return pairs;
        }
    }

    public class FieldItemParameterKeyValuePair
    {
        public string Key { get; private set; }
        public string Value { get; private set; }

        public FieldItemParameterKeyValuePair(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }
    }
}
