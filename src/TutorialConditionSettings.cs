/*
 * Asset that maps game events to tutorial names: tutorials unlocked by default, and tutorials tied
 * to clearing a world and stage, to obtaining a specific item, or to first obtaining an item type.
 * Each lookup overload filters its table and returns every matching name in table order,
 * duplicates included.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Gardador.SBW
{
	[CreateAssetMenu(menuName = "SnowBros/Settings/TutorialConditionSettings")]
	public class TutorialConditionSettings : ScriptableObject, ITutorialConditionSettings
	{
		/// <summary>
		/// One stage-clear rule; several entries may name the same world and stage.
		/// </summary>
		[Serializable]
		public class ClearedStage
		{
			[SerializeField] int world;
			[SerializeField] int stage;
			[SerializeField] string tutorialName;

			public int World => world;
			public int Stage => stage;
			public string TutorialName => tutorialName;
		}

		/// <summary>
		/// One item rule, matched on the exact ItemID.
		/// </summary>
		[Serializable]
		public class ObtainingItem
		{
			[SerializeField, Kogane.SearchableEnum] ItemID itemId;
			[SerializeField] string tutorialName;

			public ItemID ItemId => itemId;
			public string TutorialName => tutorialName;
		}

		/// <summary>
		/// One item-type rule, matched on ItemType alone.
		/// </summary>
		[Serializable]
		public class FirstObtainingItemType
		{
			[SerializeField, Kogane.SearchableEnum] ItemType itemType;
			[SerializeField] string tutorialName;

			public ItemType ItemType => itemType;
			public string TutorialName => tutorialName;
		}

		[SerializeField] string[] defaultUnlockTutorialNames;
		[SerializeField] ClearedStage[] clearedStages;
		[SerializeField] ObtainingItem[] obtainingItems;
		[SerializeField] FirstObtainingItemType[] firstObtainingItemTypes;

		public string[] DefaultUnlockTutorialNames => defaultUnlockTutorialNames;

		/// <summary>
		/// Collects every tutorial tied to the given world and stage pair, so one stage can unlock
		/// several tutorials. The out array is never null, though it can be empty. The returned
		/// bool is true when at least one tutorial was found.
		/// </summary>
		public bool TryGetUnlockItemData(int world, int stage, out string[] tutorialNames)
		{
			tutorialNames = clearedStages.Where(clearedStage => clearedStage.World == world && clearedStage.Stage == stage)
										 .Select(x => x.TutorialName)
										 .ToArray();
			return !Extenstions.IsNullOrEmpty(tutorialNames);
		}

		/// <summary>
		/// Gathers the tutorial names of every ObtainingItem entry whose ItemId equals the
		/// argument; the array is empty, not null, when none match.
		/// </summary>
		public bool TryGetUnlockItemData(ItemID itemId, out string[] tutorialNames)
		{
			tutorialNames = obtainingItems.Where(item => item.ItemId == itemId)
										  .Select(x => x.TutorialName)
										  .ToArray();
			return !Extenstions.IsNullOrEmpty(tutorialNames);
		}

		/// <summary>
		/// Works like the ItemID overload but matches FirstObtainingItemType entries by ItemType.
		/// </summary>
		public bool TryGetUnlockItemData(ItemType itemType, out string[] tutorialNames)
		{
			tutorialNames = firstObtainingItemTypes.Where(item => item.ItemType == itemType)
												   .Select(x => x.TutorialName)
												   .ToArray();
			return !Extenstions.IsNullOrEmpty(tutorialNames);
		}
	}
}
