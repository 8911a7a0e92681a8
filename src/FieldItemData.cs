/*
 * Base data for items that move on the field; it fixes the item type to FieldItem and adds a field
 * item kind.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// フィールド上を移動するアイテムのデータ
    /// </summary>
    [Serializable]
    public class FieldItemData : ItemData
    {
        [SerializeField]
        protected FieldItemType fieldItemType;

        public FieldItemType FieldItemType => fieldItemType;

        public FieldItemData(ItemID id,FieldItemType fieldItemType,int categoryNumber) : base(id,ItemType.FieldItem,categoryNumber)
        {
            this.fieldItemType = fieldItemType;
        }
    }
}
