/*
 * An ItemID and score pair; PrizeSettings.GetScore returns this Score for Score_GreenTea, whatever
 * ItemID is stored here.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 茶のデータ
    /// </summary>
    [Serializable]
    public class PrizeGreenTeaData
    {
        [SerializeField] private ItemID itemID;
        [SerializeField] private int score;
        
        public ItemID ItemID => itemID;
        public int Score => score;
    }
}
