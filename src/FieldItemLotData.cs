/*
 * Pairs an ItemID with a rate that serves as its lottery weight through ILotWeight, and keeps such
 * pairs in a serializable list. Lottery hands the whole list to LotteryUtility and returns only
 * the ID of the entry it picks.
 */
using System;
using System.Collections.Generic;
using Kogane;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class FieldItemLotData : ILotWeight
    {
        [SerializeField, SearchableEnum] private ItemID id;
        [SerializeField] private float rate;

        public ItemID ID => id;
        public float Weight => rate;

        public FieldItemLotData(ItemID id, float rate)
        {
            this.id = id;
            this.rate = rate;
        }
    }

    [Serializable]
    public class FieldItemLotTable
    {
        [SerializeField] private List<FieldItemLotData> lotDataList = new List<FieldItemLotData>();

        public void Add(FieldItemLotData data) => lotDataList.Add(data);

        public ItemID Lottery()
        {
            return LotteryUtility.Lottery(lotDataList).ID;
        }
    }
}
