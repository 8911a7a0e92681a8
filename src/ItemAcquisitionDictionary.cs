/*
 * Serializable map from item ID to acquisition state, wrapped in JsonDictionary and exposed
 * read-only; entries are added only through TryAdd and removed only by Clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class ItemAcquisitionDictionary
    {
        // アイテムの獲得データは辞書型の形式を使用する
        [SerializeField] private JsonDictionary<ItemID, ItemCondition> acquisitionDictionary;

        public IReadOnlyDictionary<ItemID, ItemCondition> Dictionary => acquisitionDictionary.Dictionary;

        public ItemAcquisitionDictionary()
        {
            acquisitionDictionary = new JsonDictionary<ItemID, ItemCondition>(new Dictionary<ItemID, ItemCondition>());
        }

        /// <summary>
        /// Duplicate IDs are rejected: the existing condition is kept and false is returned.
        /// </summary>
        public bool TryAdd(ItemID itemID, ItemCondition condition)
        {
            if (acquisitionDictionary.Dictionary.ContainsKey(itemID))
                return false;

            acquisitionDictionary.Dictionary.Add(itemID, condition);
            return true;
        }

        public void Clear()
        {
            acquisitionDictionary.Dictionary.Clear();
        }
    }
}
