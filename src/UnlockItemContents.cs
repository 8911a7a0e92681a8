/*
 * Inspector-edited entry listing the items shown together on one unlock page plus an optional
 * description key; IsAnnounce is true when that key is non-empty.
 */
namespace Gardador.SBW
{
	using Kogane;
	using UnityEngine;

	[System.Serializable]
	public class UnlockItemContents
	{
		[SerializeField, SearchableEnum]
		private ItemID[] items;

		[SerializeField]
		private string descriptionEntryKey;

		public ItemID[] Items => this.items;

		public string DescriptionEntryKey => this.descriptionEntryKey;

		/// <summary>
		/// アイテムの表示方法。アナウンス付きならtrue
		/// </summary>
		public bool IsAnnounce => !string.IsNullOrEmpty(this.descriptionEntryKey);
	}
}
