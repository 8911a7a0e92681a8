/*
 * Pairs an item ID with addressable prefab references, one per player, and picks a prefab for a
 * player index.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
	/// <summary>
	/// 装備アクセサリーのPrefabデータ
	/// </summary>
	[Serializable]
	public class EquipmentAccessoryPrefabData
	{
		[SerializeField] ItemID                   id;                          // 装備プレハブID
		[SerializeField] AssetReferenceGameObject[] prefabs;                      // スロット一つ分の装備プレハブをアタッチ（プレイヤーの数）

		public ItemID ID => id;


		public EquipmentAccessoryPrefabData(ItemID id, AssetReferenceGameObject[] prefabs)
		{
			this.id      = id;
			this.prefabs = prefabs;
		}

		public AssetReferenceGameObject GetPrefab(int playerIndex)
		{
			// The index wraps by modulo: with 4 prefabs, player 5 gets prefabs[1], so fewer
			// entries than players are reused from the start.
			return prefabs[playerIndex % prefabs.Length];
		}
	}
}
