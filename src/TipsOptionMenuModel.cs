/*
 * Holds the tips menu state: the current array of tips, an index into it, and a reactive detail
 * record rebuilt whenever the array or the index changes. UpdateTipsDataArray must run before
 * NextTipsData or PreviousTipsData, since both read the stored array. Subscribers to
 * CurrentTipsDetailData receive each new TipsDetailData with its entry keys and the arrow flags
 * derived from the index.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	public class TipsOptionMenuModel : ITipsOptionMenuModelSetter, ITipsOptionMenuModel
	{
		[Inject]
		private IOptionModel optionModel;

		[Inject]
		private ITipsDialogData tipsDialogData;

		[Inject]
		private TipsOptionScrollItemBuilder itemBuilder;

		private int tipsDataArrayIndex;
		private ITipsData[] CurrentTipsDataArray;
		private ReactiveProperty<TipsDetailData> currentTipsDetailData = new ();

		/// <summary>
		/// Maps each category to a localization entry key; a category not listed gets an empty key
		/// and a warning.
		/// </summary>
		private static readonly Dictionary<TipsCategory, string> CategoryEntryKeyDictionary = new ()
		{
			{TipsCategory.Action, "Tutorial_Category_Action"},
			{TipsCategory.System, "Tutorial_Category_System"},
			{TipsCategory.Item, "Tutorial_Category_Item"},
			{TipsCategory.Gimmick, "Tutorial_Category_Gimmick"}
		};
		
		public IOptionModel OptionModel => optionModel;
		public ITipsDialogData TipsDialogData => tipsDialogData;
		public IReadOnlyReactiveProperty<TipsDetailData> CurrentTipsDetailData => currentTipsDetailData;
		public TipsOptionScrollItemBuilder ItemBuilder => itemBuilder;
		
		public string FindCategoryEntryKey(TipsCategory category)
		{
			if (CategoryEntryKeyDictionary.TryGetValue(category, out var entryKey))
			{
				return entryKey;
			}
			Debug.LogWarning($"not found key:{category} in CaCategoryEntryKeyDictionary");
			return string.Empty;
		}

		public void UpdateTipsDataArray(ITipsData[] data)
		{
			CurrentTipsDataArray = data;
			tipsDataArrayIndex = 0;
			// Resets to the first tip; an empty array makes this read go out of range.
			UpdateTipsData(CurrentTipsDataArray[0]);
		}
		
		public void NextTipsData()
		{
			AddTipsDataArrayIndex(1);
		}

		public void PreviousTipsData()
		{
			AddTipsDataArrayIndex(-1);
		}

		private void AddTipsDataArrayIndex(int value)
		{
			// Clamping stops at the ends without wrapping, e.g. with 3 tips at index 2,
			// NextTipsData stays at 2 and publishes the same tip again as a new record.
			tipsDataArrayIndex = Mathf.Clamp(tipsDataArrayIndex + value, 0, CurrentTipsDataArray.Length - 1);
			UpdateTipsData(CurrentTipsDataArray[tipsDataArrayIndex]);
		}

		private void UpdateTipsData(ITipsData data)
		{
			currentTipsDetailData.Value = new TipsDetailData(data, tipsDataArrayIndex, CurrentTipsDataArray.Length);
		}

		public class TipsDetailData
		{
			public ITipsData TipsData { get; private set; }
			public string CategoryEntryKey { get; private set; }
			public string TitleEntryKey { get; private set; }
			public string DescriptionEntryKey { get; private set; }
			public string TipsSpriteEntryKey { get; private set; }
			public bool IsActiveLeftArrow { get; private set; }
			public bool IsActiveRightArrow { get; private set; }
			public bool IsActiveSwitchPageKeyGuide { get; private set; }

			public TipsDetailData(ITipsData data, int index, int dataListCount)
			{
				TipsData = data;
				CategoryEntryKey = data.CategoryEntryKey;
				TitleEntryKey = data.TitleEntryKey;
				DescriptionEntryKey = data.DescriptionEntryKey;
				TipsSpriteEntryKey = data.TipsSpriteEntryKey;
				
				// Arrows and the key guide appear only with two or more tips, e.g. with 3 tips,
				// index 0 shows only the right arrow, index 1 shows both and index 2 shows only
				// the left.
				var isActiveArrow = dataListCount > 1;
				IsActiveLeftArrow = isActiveArrow && index != 0;
				IsActiveRightArrow = isActiveArrow && index != dataListCount - 1;
				IsActiveSwitchPageKeyGuide = isActiveArrow;
			}
		}
	}
}
