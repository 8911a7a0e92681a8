/*
 * Stores the string keys for the collection select menu and its page container, plus a table that
 * gives one key per collection category.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class CollectionCategoryKeyData
    {
        public CollectionCategoryType CollectionCategoryType => type;
        public string Key => key;

        [SerializeField] private CollectionCategoryType type;
        [SerializeField] private string key;
    }
    
    [CreateAssetMenu(fileName = "CollectionKeyData", menuName = "Gardador/SBW/CollectionKeyData")]
    public class CollectionKeyData : ScriptableObject, ICollectionKeyData
    {
        public string CollectionSelectMenuKey => collectionSelectMenuKey;
        public string CollectionSelectMenuPageContainerKey => collectionSelectMenuPageContainerKey;
        /// <summary>
        /// Returns the key of the first entry with the given type; every type passed in needs an
        /// entry, since a missing one leaves Find with null before .Key is read.
        /// </summary>
        public string Find(CollectionCategoryType type) =>
            categoryKeysData.Find(x => x.CollectionCategoryType == type).Key;

        [SerializeField] private string collectionSelectMenuKey;
        [SerializeField] private string collectionSelectMenuPageContainerKey;
        [SerializeField] private List<CollectionCategoryKeyData> categoryKeysData = new();
    }
}
