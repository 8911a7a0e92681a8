/*
 * Builds the flat list of rows for the tips menu from a category list. Initialize must run before
 * Build. It stores a deferred LINQ query over the tutorial settings that keeps only tutorial sets
 * whose names exist in the game save and takes their TipsDialogTutorialData entries. Each unlock
 * check re-runs that query, so it reads the save as it is at Build time. For each category, Build
 * emits one unselectable, locked category row followed by one row for each tip group that contains
 * that category.
 */
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace Gardador.SBW {
	/// <summary>
	/// おすすめ情報スクロールアイテムコンテントビルダー
	/// </summary>
	public class TipsOptionScrollItemBuilder {
		[Inject]
		private ITipsOptionMenuModel model;

		[Inject]
		private ITutorialSettings tutorialSettings;

		[Inject]
		private ISaveDataHolder saveDataHolder;

		private IEnumerable<TipsDialogTutorialData> SaveDialogTutorialData;

		public void Initialize() {
			SaveDialogTutorialData = tutorialSettings.TutorialDataSet
			                                         .Where(dataSet => saveDataHolder.GameSave.ExistsTutorialName(dataSet.TutorialName))
			                                         .SelectMany(dataSet => dataSet.TutorialData)
			                                         .OfType<TipsDialogTutorialData>();
		}

		public IReadOnlyList<TipsOptionScrollItemContent> Build(IReadOnlyList<TipsCategory> categoryList) {
			var list = new List<TipsOptionScrollItemContent>();

			void AddList(TipsOptionScrollItem.ItemType type,
			             string key,
			             bool isSelectable,
			             bool isUnlock,
			             ITipsData[] tipsDataArray) {
				list.Add(new TipsOptionScrollItemContent(new TipsOptionScrollItemContent.BuildData {
					Type = type,
					ItemNameEntryKey = key,
					IsSelectable = isSelectable,
					TipsDataArray = tipsDataArray,
					IsUnlock = isUnlock,
				}));
			}

			for(var i = 0; i < categoryList.Count; i++) {
				// カテゴリーの追加
				var category = categoryList[i];
				AddList(TipsOptionScrollItem.ItemType.Category,
				               this.model.FindCategoryEntryKey(category),
				               false,
				               false,
				               null);

				// Tipsのグループの1つ
				var tipsDataList = this.model.TipsDialogData.DataList
				                       .Select(data => data.TipsDataList)
				                       .Where(dataList => dataList.Any(data => data.Category == category));

				// A group is kept if any of its tips has this category, so a group holding tips of
				// two categories appears under both; every kept group is non-empty, so its first
				// tip supplies the title key.
				var tipsDataListCount = tipsDataList.Count();
				for(var j = 0; j < tipsDataListCount; j++) {
					var tipsDataArray = tipsDataList.ElementAt(j)
					                           .ToArray();

					// 1番目に見せるTipsのデータを取得
					var tipsData = tipsDataArray.FirstOrDefault();
					
					// Tipsの追加
					AddList(TipsOptionScrollItem.ItemType.Tips,
					               tipsData?.TitleEntryKey,
					               true,
					               this.IsUnlock(tipsData),
					               tipsDataArray);
				}
			}

			return list;
		}

		// 既に解放されているかを判定
		private bool IsUnlock(ITipsData tipsData) {
			// Finds the dialog whose list holds this exact tip reference; the tip is unlocked only
			// if a saved tutorial has the same DialogKey, and a tip that is in no dialog counts as
			// locked.
			var value = model.TipsDialogData.DataList.FirstOrDefault(data => data.TipsDataList.Any(a => a == tipsData));
			if (value == null) {
				return false;
			}

			return SaveDialogTutorialData.Any(data => data.DialogKey == value.DialogKey);
		}
	}
}
