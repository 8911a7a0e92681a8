/*
 * Defines a ScriptableObject table, marked ExcelAsset, whose rows carry tips dialog keys, a page
 * number, a category, a sprite file name, and title and description text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
	[System.Serializable]
	public class TipsDialogTutorialContentsExcelRow
	{
		public string DialogueKey;
		public string KeyComments;
		public string DataKey;
		public int Page;
		public string Category;
		public string SpriteFileName;
		public string TutorialTipsTitleText;
		public string TutorialTipsDescriptionText;
	}

	[ExcelAsset]
	public class TipsDialogTutorialContentsExcelTable : ScriptableObject
	{
		public List<TipsDialogTutorialContentsExcelRow> TipsDialogContents = new List<TipsDialogTutorialContentsExcelRow>();
	}
}
