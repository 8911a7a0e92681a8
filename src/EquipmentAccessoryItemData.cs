/*
 * Accessory equipment record built from a spreadsheet row, keeping which part it uses and the
 * prefab name text.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
	[Serializable]
	public class EquipmentAccessoryItemData : EquipmentItemData
	{
		[SerializeField] AccessoryParts parts;
		[SerializeField] string         prefabName;

		public AccessoryParts Parts => parts;


		public string PrefabName => prefabName;

		public EquipmentAccessoryItemData(ItemID id, EquipmentItemExcelRow excelData) :
			base(id, EquipmentType.Accessory, excelData.categoryNumber)
		{
			// The TryParse result is ignored: an unknown part name leaves parts at the enum's
			// default value instead of throwing.
			Enum.TryParse(excelData.parts, out parts);
			prefabName = excelData.prefabName;
		}
	}
}
