/*
 * Spawns field items and present boxes through the item spawner of the current area object, read
 * at each call. It can then drop them from a position by wrapping the object in a newly
 * instantiated dropper prefab. The forced-acquisition variants also make the dropper's Flyer send
 * the item toward the player after the given delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
    /// <summary>
    /// フィールドアイテムのスポーンを担当するクラス
    /// </summary>
    public class FieldItemSpawner : IFieldItemSpawner, IDisposable
    {
        /// <summary>
        /// Always Vector3.up * 5, that is (0, 5, 0), built anew on each read.
        /// </summary>
        public static Vector3 DropOffset => Vector3.up * 5;

        [Inject]
        private IFieldItemPrefabList prefabList;

        [Inject]
        private ICurrentAreaObject currentAreaObject;

        [Inject]
        private DiContainer container;

        public IFieldItemObject SpawnItem(ItemID itemID)
        {
            return currentAreaObject.Current.ItemSpawner.SpawnItem(itemID);
        }

        public IFieldItemObject SpawnPresentBox(IEnumerable<ItemID> itemIDs, bool isGold)
        {
            return currentAreaObject.Current.ItemSpawner.SpawnPresentBox(itemIDs, isGold);
        }

        public IFieldItemObject SpawnDropItem(ItemID itemID, Vector3 position)
        {
            var itemObj = SpawnItem(itemID);
            DropItem(itemObj, position);
            return itemObj;
        }

        public IFieldItemObject SpawnDropPresentBox(IEnumerable<ItemID> itemIDs, Vector3 position, bool isGold)
        {
            var itemObj = SpawnPresentBox(itemIDs, isGold);
            DropItem(itemObj, position);
            return itemObj;
        }

        /// <summary>
        /// Returns the dropper's Droper part, while the forced-acquisition methods use its Flyer
        /// part instead.
        /// </summary>
        public FieldObjectDroper DropItem(IFieldItemObject itemObj, Vector3 spawnPos)
        {
           return DropItemInternal(itemObj, spawnPos).Droper;
        }

        public IFieldItemObject DropItemForcedAcquisition(ItemID itemID, Vector3 spawnPos, float delay)
        {
            var itemObj = SpawnItem(itemID);
            DropItemInternal(itemObj, spawnPos).Flyer.FlyTowardsPlayer(itemObj, delay);
            return itemObj;
        }

        public IFieldItemObject DropPresentBoxForcedAquisition(IEnumerable<ItemID> itemIDs, Vector3 spawnPos, bool isGold, float delay)
        {
            var itemObj = SpawnPresentBox(itemIDs, isGold);
            DropItemInternal(itemObj, spawnPos).Flyer.FlyTowardsPlayer(itemObj, delay);
            return itemObj;
        }

        public void Dispose()
        {
            container = null;
        }

        /// <summary>
        /// The dropper is created at spawnPos under the item's current parent. The item then moves
        /// under the dropper at local zero, so it sits exactly at spawnPos and follows the dropper.
        /// For example, an item under the area root ends up beneath a dropper that is itself under
        /// the area root.
        /// </summary>
        private FieldItemDroper DropItemInternal(IFieldItemObject itemObj, Vector3 spawnPos)
        {
            var dropperPrefab = prefabList.DroperPrefab;
            var dropper = container.InstantiatePrefabForComponent<FieldItemDroper>(dropperPrefab, spawnPos,
                Quaternion.identity, itemObj.gameObject.transform.parent);

            itemObj.gameObject.transform.SetParent(dropper.transform);
            itemObj.gameObject.transform.localPosition = Vector3.zero;

            return dropper;
        }
    }
}
