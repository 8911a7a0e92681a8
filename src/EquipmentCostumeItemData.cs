/*
 * Costume equipment record that adds nothing beyond the base equipment data with the Costume type.
 */
using System;

namespace Gardador.SBW
{
	[Serializable]
	public class EquipmentCostumeItemData : EquipmentItemData
	{
		public EquipmentCostumeItemData(ItemID id, int categoryNumber)
			: base(id, EquipmentType.Costume, categoryNumber)
		{
		}

	}
}
