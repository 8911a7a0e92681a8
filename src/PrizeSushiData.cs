/*
 * A serialized sushi entry holding an ItemID, the combo threshold that
 * PrizeSettings.GetMatchSushiDatas compares against the hit combo, and the score that GetScore
 * returns for that ID.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 寿司のデータ
    /// </summary>
    [Serializable]
    public class PrizeSushiData
    {
        [SerializeField] private ItemID itemID;
        [SerializeField] private int comboCount;
        [SerializeField] private int score;

        public ItemID ItemID => itemID;
        public int ComboCount => comboCount;
        public int Score => score;
    }
}
