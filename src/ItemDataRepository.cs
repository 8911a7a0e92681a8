/*
 * Indexes every item's data by ID once, at construction, and looks entries up by ID.
 */
using System.Collections.Generic;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲームに登場するアイテムの情報データ群
    /// </summary>
    public class ItemDataRepository : IItemDataRepository
    {
        private IItemListData itemListData;

        [Inject]
        public ItemDataRepository(IItemListData itemListData)
        {
            this.itemListData = itemListData;

            // Field initializers run before the constructor body, so the dictionary already exists
            // here. A duplicate ID makes Dictionary.Add throw.
            foreach (var item in itemListData.Items)
            {
                dictionary.Add(item.ID, item);
            }
        }

        public ItemData GetItemData(ItemID id)
        {
            // Unknown IDs return the default value of ItemData.
            dictionary.TryGetValue(id, out var data);
            return data;
        }

        private readonly Dictionary<ItemID, ItemData> dictionary = new();
    }
}
