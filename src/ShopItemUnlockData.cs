/*
 * Pairs a shop item ID with the world number at which it unlocks; both values are set once by the
 * constructor and exposed without setters.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{    
    /// <summary>アイテムショップ情報</summary>
    [Serializable]
    public class ShopItemUnlockData
    {
        public ItemID ID => id;
        public int UnlockWorld => unlockWorld;

        [SerializeField]
        private ItemID id;
        [SerializeField]
        private int unlockWorld;

        public ShopItemUnlockData(ItemID id, int unlockWorld)
        {
            this.id = id;
            this.unlockWorld = unlockWorld;
        }
    }
}
