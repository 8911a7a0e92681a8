/*
 * Abstract base for equipment items that fixes the item type to Equipment and adds an equipment
 * kind to the ItemData fields.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 装備系アイテムのデータ(衣装・アクセサリ)
    /// </summary>
    [System.Serializable]
    public abstract class EquipmentItemData : ItemData
    {
        [SerializeField]
        protected EquipmentType equipmentType;

        public EquipmentType EquipmentType => equipmentType;
        public EquipmentItemData(ItemID id, EquipmentType equipmentType, int categoryNumber) : base(id, ItemType.Equipment, categoryNumber) 
        {             
            this.equipmentType = equipmentType;
        }
    }
}
