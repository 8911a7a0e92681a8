/*
 * Stores, per slot, the ID of the item equipped there, sized to match AbilitySlot and cleared to
 * ItemID.None on creation.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
	/// <summary>
	/// アビリティスロットのアイテム実体
	/// </summary>
	[Serializable]
	public class AbilitySlotItems
	{
		public AbilitySlotItems()
		{
			slots = new ItemID[AbilitySlot.SlotLength];
			Clear();
		}
		public ItemID[] Slots => slots;
		public void SetItem(int index, ItemID id) => slots[index] = id;

		public void Clear()
		{
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i] = ItemID.None;
			}
		}
		[SerializeField] ItemID[] slots;
	}
}
