/*
 * Picks one entry from a table at random, with a chance in proportion to its Weight.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gardador.SBW
{
    public static class LotteryUtility
    {
        public static T Lottery<T>(IList<T> table) where T : ILotWeight
        {
            if (table == null || table.Count <= 0)
            {
                throw new System.Exception("Table is empty.");
            }

            // A single entry is returned without its weight being read.
            if (table.Count <= 1)
            {
                return table[0];
            }

            // 重みの総数を求める
            float totalWeight = table.Sum(x => x.Weight);

            // 0から重みの総数までの乱数を取得
            float value = UnityEngine.Random.Range(0, totalWeight);

            // 重みの総数をループで引いていき、0以下になったらその添字の値を返す
            for (int i = 0; i < table.Count; i++)
            {
                // The loop never picks an entry whose weight is zero or negative.
                if (table[i].Weight <= 0) { continue; }

                // With weights 1 and 3, the total is 4. A draw of 2.5 passes the first entry (2.5
                // > 1), drops to 1.5 and picks the second.
                if (value <= table[i].Weight)
                {
                    return table[i];
                }

                value -= table[i].Weight;
            }

            // Reached when no positive weight absorbs the draw, for example when every weight is
            // zero or negative.
            return table.Last();
        }
    }
}
