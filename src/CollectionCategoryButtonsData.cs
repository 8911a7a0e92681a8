/*
 * Holds editor-configured data for the collection category buttons. Each entry pairs a category
 * type with a text entry key and two addressable icon sprites, one for the selected state and one
 * for the unselected state. Key lookups go by category type. Icon lookups go by list position, so
 * callers must index buttons in the same order as the serialized list, which is also the order
 * CollectionCategoryButtonTypeList returns. Sprites are loaded on demand through a loader owned by
 * the asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [Serializable]
    public class CollectionCategoryButtonData
    {
        public CollectionCategoryType CollectionCategoryType => type;
        public string NameEntryKey => nameEntryKey;
        public AssetReferenceSprite SelectedIconSprite => selectedIconSprite;
        public AssetReferenceSprite UnselectedIconSprite => unselectedIconSprite;
        
        [SerializeField] private CollectionCategoryType type;
        [SerializeField] private string nameEntryKey;
        [SerializeField] private AssetReferenceSprite selectedIconSprite;
        [SerializeField] private AssetReferenceSprite unselectedIconSprite;
    }

    [CreateAssetMenu(fileName = "CollectionCategoryButtonsData", menuName = "Gardador/SBW/CollectionCategoryButtonsData")]
    public class CollectionCategoryButtonsData : ScriptableObject, ICollectionCategoryButtonsData
    {
        public IReadOnlyList<CollectionCategoryButtonData> CollectionCategoryButtonDataList =>
            collectionCategoryButtonDataList;
        /// <summary>
        /// Builds a new list on every read by taking each entry's type in list order, so duplicate
        /// types in the data show up here as duplicates.
        /// </summary>
        public IReadOnlyList<CollectionCategoryType> CollectionCategoryButtonTypeList =>
            collectionCategoryButtonDataList.Select(x => x.CollectionCategoryType).ToList();
        
        [SerializeField] private List<CollectionCategoryButtonData> collectionCategoryButtonDataList = new();
        
        private readonly AddressableAssetLoader assetLoader = new();

        /// <summary>
        /// Returns the key of the first entry with a matching type, or null when no entry matches.
        /// </summary>
        public string FindKey(CollectionCategoryType type) =>
            collectionCategoryButtonDataList.Find(x => x.CollectionCategoryType == type)?.NameEntryKey;

        /// <summary>
        /// index is a position in the serialized list, not a category value; an index outside
        /// 0..Count-1 throws from the list indexer.
        /// </summary>
        public Sprite FindSelectedIconSprite(int index)
        {
            var data = collectionCategoryButtonDataList[index];
            var assetReferenceSprite = data.SelectedIconSprite;
            
            return assetLoader.Load<Sprite>(assetReferenceSprite);
        }
        
        public Sprite FindUnselectedIconSprite(int index)
        {
            var data = collectionCategoryButtonDataList[index];
            var assetReferenceSprite = data.UnselectedIconSprite;
            
            return assetLoader.Load<Sprite>(assetReferenceSprite);
        }
    }
}
