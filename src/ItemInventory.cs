/*
 * Counts how many of each item is held. A clamped counter is created on the first add and dropped
 * once it empties.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲーム内のアイテム所持数管理クラス
    /// </summary>
    public class ItemInventory : IItemInventory
    {
        private readonly Dictionary<ItemID, ItemCounter> itemInventory = new();

        /// <summary>
        /// IDs that were never added, or that were fully removed, read as 0.
        /// </summary>
        public int GetItemCount(ItemID id)
        {
            var count = 0;
            if (itemInventory.TryGetValue(id, out var counter))
            {
                count = counter.Count;
            }
            return count;
        }

        public void Add(ItemID itemID, int count)
        {
            if (!itemInventory.TryGetValue(itemID, out var counter))
            {
                counter = new ItemCounter();
                itemInventory.Add(itemID, counter);
            }

            // Stack limits come from ItemCounter, so adding past 99 is capped without any error.
            counter.Add(count);
        }

        public void Remove(ItemID itemID, int count)
        {
            if (itemInventory.TryGetValue(itemID, out var counter))
            {
                counter.Sub(count);
                // Removing the emptied entry keeps the dictionary limited to held items, and the
                // next Add starts a fresh counter at 0.
                if (counter.Count <= 0)
                {
                    itemInventory.Remove(itemID);
                }
            }
        }
    }
}
