/*
 * Asset listing items owned from the start, default equipment per accessory part, and items
 * unlocked by a given world and stage; both lookups return the first match.
 */
using System.Linq;
using Kogane;
using UnityEngine;

namespace Gardador.SBW
{
	[CreateAssetMenu(menuName = "SnowBros/Settings/ItemCondition")]
	public class ItemConditionSettings : ScriptableObject, IItemConditionSettings
	{
		[SerializeField, SearchableEnum] private ItemID[] defaultObtainedItems;
		[SerializeField] private EquipmentSlotElement[]   defaultEquipmentSlotElements;
		[SerializeField] private ItemUnlockStageData[] itemUnlockStageDatas;

		public ItemID[] DefaultObtainedItems => defaultObtainedItems;

		public bool TryGetUnlockItemData(int world, int stage, out ItemUnlockStageData unlockData)
		{
			// FirstOrDefault yields null when no entry has both the world and the stage, which the
			// return value reports as false.
			unlockData = itemUnlockStageDatas.Where(x =>x.World==world&&x.Stage == stage)
			                                 .FirstOrDefault();
			return unlockData != null;
		}
		/// <summary>
		/// 装備の初期装備を取得
		/// </summary>
		public bool TryGetDefaultEquipment(AccessoryParts parts, out ItemID itemID)
		{
			// Set to None first so a failed search still leaves a defined output; if several
			// elements share a part, the first one wins.
			itemID = ItemID.None;

			foreach (var element in defaultEquipmentSlotElements)
			{
				if (element.Parts != parts) continue;

				itemID = element.ID;

				return true;
			}

			return false;
		}
	}
}
