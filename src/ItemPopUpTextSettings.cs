/*
 * Defines per-item pop-up text and colour, plus a separate heal entry and a position offset, kept
 * in a ScriptableObject asset and looked up by item ID.
 */
using UnityEngine;
using Kogane;
using System;

namespace Gardador.SBW
{
	[Serializable]
	public class IngameItemPopUpText
	{
		[SerializeField, SearchableEnum] ItemID id;
		[SerializeField] string text;
		[SerializeField] Color color;

		public ItemID ID => id;
		public string Text => text;

		public Color Color => color;
	}

	/// <summary>
	/// アイテムポップアップテキスト設定
	/// </summary>
	[CreateAssetMenu(menuName = "SnowBros/Settings/ItemPopUpText")]
	public class ItemPopUpTextSettings : ScriptableObject
	{
		/// <summary>
		/// Searched front to back by TryGetSettings; if two entries share an ID, the later one is
		/// never returned.
		/// </summary>
		[SerializeField] IngameItemPopUpText[] settings;
		[SerializeField] IngameItemPopUpText   healSettings;
		[SerializeField] Vector3               popUpTextOffset;     // アイテムポポンテキスト出現時のオフセット

		public IngameItemPopUpText HealSettings => healSettings;

		public Vector3 PopUpTextOffset => popUpTextOffset;

		public bool TryGetSettings(ItemID id, out IngameItemPopUpText result)
		{
			// result stays null when no entry matches, so callers must check the return value
			// before using it.
			result = null;

			foreach (var setting in settings)
			{
				//キーが一緒じゃなければ判定しない
				if (setting.ID != id) continue;
				result = setting;
				return true;
			}

			return false;
		}
	}
}
