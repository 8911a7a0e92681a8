/*
 * Maps item IDs to accessory prefab data and loads each addressable prefab at most once, caching
 * it by asset reference so identical references reuse one loaded object. Each load blocks with
 * WaitForCompletion. Dispose releases every reference that was loaded and empties the cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 装備アクセサリーのプレハブ取得を担当するクラス
    /// </summary>
    public class EquipmentPrefabRepository : IEquipmentPrefabRepository, IDisposable
    {
        private readonly Dictionary<ItemID, EquipmentAccessoryPrefabData> itemDictionary = new();

        private readonly Dictionary<AssetReferenceGameObject, GameObject>
            loadedPrefabDictionary = new();

        [Inject]
        public EquipmentPrefabRepository(IEquipmentAccessoryPrefabList accessoryPrefabList)
        {
            foreach (var data in accessoryPrefabList.PrefabDatas)
            {
                // For a repeated ID, TryAdd keeps the first entry and silently ignores later ones.
                itemDictionary.TryAdd(data.ID, data);
            }
        }

        public GameObject LoadPrefab(ItemID id, int playerIndex)
        {
            if (!itemDictionary.TryGetValue(id, out var accessoryPrefabData))
            {
                // An unknown ID returns null without loading anything.
                return null;
            }

            var reference = accessoryPrefabData.GetPrefab(playerIndex);

            if (!loadedPrefabDictionary.TryGetValue(reference, out var prefab))
            {
                prefab = reference.LoadAssetAsync().WaitForCompletion();
                loadedPrefabDictionary.Add(reference, prefab);
            }

            return prefab;
        }

        public void Dispose()
        {
            foreach (var keyValuePair in loadedPrefabDictionary)
            {
                keyValuePair.Key.ReleaseAsset();
            }

            loadedPrefabDictionary.Clear();
        }
    }
}
