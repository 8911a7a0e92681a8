/*
 * Maps field item IDs to Addressables prefab references and keeps a separate dropper prefab, all
 * in one asset that exposes the pairs as an array.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    /// <summary>
    /// フィールドアイテムと表示用Prefabを対応づけるデータ
    /// </summary>
    [Serializable]
    public class FieldItemPrefabData
    {
        public ItemID ID => id;
        public AssetReferenceGameObject Prefab => prefab;

        [SerializeField]
        private ItemID id;
        [SerializeField]
        private AssetReferenceGameObject prefab;
    }

    /// <summary>
    /// フィールドアイテムのPrefabリスト
    /// </summary>
    [CreateAssetMenu(menuName = "SnowBros/Settings/FieldItemPrefabList")]
    public class FieldItemPrefabListData : ScriptableObject,IFieldItemPrefabList
    {
        /// <summary>
        /// The array is returned as stored, duplicates included, and finding an ID in it is up to
        /// the caller.
        /// </summary>
        public FieldItemPrefabData[] PrefabDatas => prefabDatas;
        public FieldItemDroper DroperPrefab => droperPrefab;

        [SerializeField]
        private FieldItemPrefabData[] prefabDatas;
        [SerializeField]
        private FieldItemDroper droperPrefab;
    }
}
