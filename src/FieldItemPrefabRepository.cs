/*
 * Maps item IDs to addressable prefab references and loads every listed prefab during
 * construction, so later LoadPrefab calls normally hit the cache. Loads block with
 * WaitForCompletion, and each reference is loaded at most once. Dispose releases all loaded
 * references and clears the cache.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine.AddressableAssets;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
    /// <summary>
    /// フィールドアイテムオブジェクトのプレハブ取得を担当するクラス
    /// </summary>
    public class FieldItemPrefabRepository : IFieldItemPrefabRepository, IDisposable
    {
        private readonly Dictionary<ItemID, AssetReferenceGameObject> itemDictionary
            = new();

        private readonly Dictionary<AssetReferenceGameObject, UnityEngine.GameObject>
            loadedPrefabDictionary = new();

        [Inject]
        public FieldItemPrefabRepository(IFieldItemPrefabList itemPrefabList)
        {
            foreach (var data in itemPrefabList.PrefabDatas)
            {
                // For a repeated ID only the first reference is kept; the second loop still calls
                // LoadPrefab for the duplicate, which just returns the first cached prefab.
                this.itemDictionary.TryAdd(data.ID, data.Prefab);
            }

            foreach (var data in itemPrefabList.PrefabDatas)
            {
                this.LoadPrefab(data.ID);
            }
        }

        public UnityEngine.GameObject LoadPrefab(ItemID id)
        {
            if (!this.itemDictionary.TryGetValue(id, out var assetReference))
            {
                // An unregistered ID returns null and loads nothing.
                return null;
            }

            if (!loadedPrefabDictionary.TryGetValue(assetReference, out var obj))
            {
                obj = assetReference.LoadAssetAsync().WaitForCompletion();
                loadedPrefabDictionary.Add(assetReference, obj);
            }

            return obj;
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
