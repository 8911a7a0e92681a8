/*
 * Serializable records of what a player has equipped, stored as item IDs rather than item data.
 * EquipmentSlotElement pairs one part with an ID. EquipmentSlotItems keeps a costume ID plus a
 * part-to-ID dictionary held in a JsonDictionary wrapper.
 */
using Kogane;
using UnityEngine;
using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// 装備項目要素
    /// </summary>
    [System.Serializable]
    public class EquipmentSlotElement
    {
        public AccessoryParts Parts => parts;
        public ItemID ID => id;

        [SerializeField]
        private AccessoryParts parts;
        [SerializeField, SearchableEnum]
        private ItemID id;
    }

    /// <summary>
    /// 装備状態を保持するデータ
    /// </summary>
    [System.Serializable]
    public class EquipmentSlotItems
    {
        public ItemID CostumeItem => costumeItem;
        public IReadOnlyDictionary<AccessoryParts,ItemID> Accessories => accessories.Dictionary; 

        [SerializeField, SearchableEnum]
        private ItemID costumeItem;
        [SerializeField]
        private JsonDictionary<AccessoryParts,ItemID> accessories;

        /// <summary>キャラクター衣装の装備</summary>
        public  void SetCostume(ItemID id)
        {
            this.costumeItem = id;
        }

        /// <summary>アクセサリの装備</summary>
        public void SetAccessory(AccessoryParts parts,ItemID id)
        {
            // Adds the entry for the part or replaces it if one exists.
            this.accessories.Dictionary[parts] = id;
        }

        /// <summary>保持中の衣装とアクセサリの情報を初期化</summary>
        public void Clear()
        {
            // Unlike EquipmentSlot.Clear, this removes every accessory entry instead of keeping
            // empty slots, so Accessories may lack any given part.
            costumeItem = ItemID.None;
            accessories.Dictionary.Clear();
        }

        public EquipmentSlotItems()
        {
            // The wrapper has to exist before Clear, which dereferences it.
            accessories = new JsonDictionary<AccessoryParts, ItemID>(new Dictionary<AccessoryParts, ItemID>());
            Clear();
        }
    }
}
