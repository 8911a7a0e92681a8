/*
 * ScriptableObject asset, created from the SnowBros/Settings menu, that serves the accessory
 * prefab entries through the IEquipmentAccessoryPrefabList interface.
 */
using UnityEngine;

namespace Gardador.SBW
{
	[CreateAssetMenu(menuName = "SnowBros/Settings/EquipmentAccessoryPrefabList")]
	public class EquipmentAccessoryPrefabListData : ScriptableObject,IEquipmentAccessoryPrefabList
	{
		private static readonly string EquipmentFolderPath = "Assets/Gardador-SBW/Prefabs/Ingame/Equipment";

		[SerializeField] private EquipmentAccessoryPrefabData[] prefabDatas;
		[SerializeField] private ItemListData               itemListData;

		/// <summary>
		/// Returns the serialized array itself, not a copy.
		/// </summary>
		public EquipmentAccessoryPrefabData[] PrefabDatas => prefabDatas;
	}
}
