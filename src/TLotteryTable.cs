/*
 * Picks one item at random from a serialized list, treating each entry's probability as a relative
 * weight rather than a fraction that must sum to 1. The draw is a single Random.Range over the
 * total weight, walked through the entries in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW {
    /// <summary>
    /// ランダム抽選テーブル(型指定ジェネリック
    /// </summary>
    public class TLotteryTable<T> : LotteryTableBase where T : Object {

        [System.Serializable]
        public class Entry {
            [SerializeField] public T item;
            [SerializeField] public float probability;
        }

        [SerializeField] private List<Entry> entries = new List<Entry>();

        /// <summary>
        /// 抽選テーブルの要素タイプ
        /// </summary>
        public override System.Type ItemType {
            get {
                return typeof(T);
            }
        }

        public override UnityEngine.Object Lottery() {
            float totalProbability = 0f;
            foreach (Entry entry in entries) {
                totalProbability += entry.probability;
                // Null items are only logged; they still count toward the total and can be
                // returned.
                if (entry.item == null) {
                    Debug.LogError("Lottery Item is Null. " + this.name);
                }
            }

            var random = UnityEngine.Random.Range(0, totalProbability);

            // For example, weights 1 and 3 give a total of 4. A draw of 2.5 is not below 1, drops
            // to 1.5, and is below 3, so the second item wins. Zero-weight entries are never
            // chosen, and an empty list returns null.
            foreach (Entry entry in entries) {
                if (random < entry.probability) {
                    return entry.item;
                }
                random -= entry.probability;
            }
            return null;
        }
    }
}
