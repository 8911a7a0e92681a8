/*
 * Builds field item objects from cached prefabs through the DI container, so injected fields on
 * the new objects get filled. Create picks a present box or a single item from the item's field
 * type. A box is gold only when the item is the gold box, and it is filled with its contents after
 * its own container is set up. Each path returns null when the prefab repository has no prefab for
 * the ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
    /// <summary>
    /// フィールドアイテムオブジェクトの生成を担当するクラス
    /// </summary>
    public class FieldItemFactory : IFieldItemFactory, IDisposable
    {
        [Inject]
        private IItemDataRepository itemDataRepository;

        [Inject]
        private IFieldItemPrefabRepository prefabRepository;

        [Inject]
        private DiContainer diContainer;

        public IFieldItemObject Create(FieldItemContainer container, Transform parent)
        {
            if (container.Item.FieldItemType == FieldItemType.PresentBox)
            {
                // Any present box other than the gold one becomes white; for example,
                // PresentBox_White gives isGold false and maps back to PresentBox_White.
                var isGold = container.Item.ID == ItemID.PresentBox_Gold;
                return this.CreatePresentBox(container.Container, parent, isGold);
            }
            else
            {
                return this.CreateItem(container.Item.ID, parent);
            }
        }

        public IFieldItemObject CreateItem(ItemID itemID, Transform parent)
        {
            var prefab = prefabRepository.LoadPrefab(itemID);
            if (prefab == null)
            {
                return null;
            }

            var itemObj = diContainer.InstantiatePrefabForComponent<IFieldItemObject>(prefab, parent);
            // The as-cast yields null when the data is not FieldItemData, and that null is passed
            // on to CreateContainer.
            var itemData = itemDataRepository.GetItemData(itemID) as FieldItemData;

            itemObj.CreateContainer(itemData);

            return itemObj;
        }

        public IFieldItemObject CreatePresentBox(IEnumerable<ItemID> itemIDs, Transform parent, bool isGold)
        {
            var id = isGold ? ItemID.PresentBox_Gold : ItemID.PresentBox_White;

            var prefab = prefabRepository.LoadPrefab(id);
            if (prefab == null)
            {
                return null;
            }

            var box = diContainer.InstantiatePrefabForComponent<PresentBox>(prefab, parent);
            var boxData = itemDataRepository.GetItemData(id) as FieldItemData;

            box.CreateContainer(boxData);

            // Items are looked up one by one and added in the given order, after the box's own
            // container exists.
            foreach (var itemID in itemIDs)
            {
                var itemData = itemDataRepository.GetItemData(itemID);
                box.AddItem(itemData);
            }

            return box;
        }

        public void Dispose()
        {
            diContainer = null;
        }

        /// <summary>
        /// Same as the public overload, but takes resolved item data instead of IDs, so no
        /// repository lookup happens per item.
        /// </summary>
        private IFieldItemObject CreatePresentBox(IEnumerable<ItemData> items, Transform parent, bool isGold)
        {
            var id = isGold ? ItemID.PresentBox_Gold : ItemID.PresentBox_White;

            var prefab = prefabRepository.LoadPrefab(id);
            if (prefab == null)
            {
                return null;
            }

            var box = diContainer.InstantiatePrefabForComponent<PresentBox>(prefab, parent);
            var boxData = itemDataRepository.GetItemData(id) as FieldItemData;

            box.CreateContainer(boxData);

            foreach (var itemData in items)
            {
                box.AddItem(itemData);
            }

            return box;
        }
    }
}
