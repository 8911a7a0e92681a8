/*
 * Common base for all item data, holding an ID, an item type and a category number. Equality uses
 * the ID and item type only, so two items that differ only in category number are equal.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// アイテム共通Class
    /// </summary>
    [Serializable]
    public class ItemData : IEquatable<ItemData>
    {
        public ItemID ID => id;

        public ItemType ItemType => itemType;

        public int CategoryNumber => categoryNumber;

        [SerializeField]
        protected ItemID id = ItemID.None;
        [SerializeField]
        protected ItemType itemType;
        [SerializeField]
        private int categoryNumber;

        public ItemData(ItemID id,ItemType itemType,int categoryNumber)
        {
            this.id = id;
            this.itemType = itemType;
            this.categoryNumber = categoryNumber;
        }

        #region 等値比較
        public override bool Equals(object obj)
        {
            return (obj is ItemData other) && Equals(other);
        }

        public bool Equals(ItemData other)
        {
            // This is not virtual, so subclasses with extra fields still compare by ID and type
            // alone. A null other is dereferenced when this is called directly.
            return id == other.id && itemType == other.itemType;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(this.id, this.itemType);
        }

        public static bool operator ==(ItemData left,ItemData right)
        {
            // object.Equals handles the same-reference and null cases before calling the override,
            // so two nulls are equal and a null never equals an item.
            return Equals(left,right);
        }

        public static bool operator !=(ItemData left, ItemData right)
        {
            return !Equals(left, right);
        }
        #endregion
    }
}
