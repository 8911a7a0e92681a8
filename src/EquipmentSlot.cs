/*
 * Tracks one player's equipped costume and one accessory per part, and publishes UniRx
 * notifications when they change. Clear seeds the accessory dictionary with a null slot for every
 * AccessoryParts value except None. Set and remove methods change state before firing their
 * subject, so subscribers see the new state; Clear changes state without firing anything.
 */
using UniRx;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 指定プレイヤーの装備情報
    /// </summary>
    public class EquipmentSlot
    {
        public EquipmentCostumeItemData Costume => costume;
        public IObservable<Unit> OnSetCostume => onSetCostume;
        public IObservable<Unit> OnRemoveCostume => onRemoveCostume;
        public IObservable<AccessoryParts> OnSetAccessory => onSetAccessory;
        public IObservable<AccessoryParts> OnRemoveAccessory => onRemoveAccessory;
        public bool IsCostume => costume != null;

        /// <summary>装備衣装</summary>
        private EquipmentCostumeItemData costume;
        /// <summary>装備アクセサリ</summary>
        private Dictionary<AccessoryParts, EquipmentAccessoryItemData> accessories = new Dictionary<AccessoryParts, EquipmentAccessoryItemData>();

        /// <summary>衣装をセット時の通知</summary>
        private readonly Subject<Unit> onSetCostume = new Subject<Unit>();
        /// <summary>衣装を外した時の通知</summary>
        private readonly Subject<Unit> onRemoveCostume = new Subject<Unit>();
        /// <summary>アクセサリをセットした時の通知</summary>
        private readonly Subject<AccessoryParts> onSetAccessory = new Subject<AccessoryParts>();
        /// <summary>アクセサリを外した時の通知</summary>
        private readonly Subject<AccessoryParts> onRemoveAccessory = new Subject<AccessoryParts>();

        public EquipmentSlot()
        {
            // Seeds the accessory slots. Without this, GetAccessory and HasAccessory would throw
            // KeyNotFoundException for every part.
            Clear();
        }

        /// <summary>
        /// 装備衣装とアクセサリをクリア
        /// </summary>
        public void Clear()
        {
            accessories.Clear();
            // Enum.GetValues lists every declared AccessoryParts value. None gets no slot, so
            // reading it with GetAccessory throws KeyNotFoundException.
            foreach (AccessoryParts parts in Enum.GetValues(typeof(AccessoryParts)))
            {
                if (parts == AccessoryParts.None)
                {
                    continue;
                }
                accessories.Add(parts, null);
            }
        }

        /// <summary>
        /// キャラクター衣装を装備
        /// </summary>
        public void SetCostume(EquipmentCostumeItemData costume)
        {
            // A null costume is ignored and raises no event; RemoveCostume is the way to unequip.
            if (costume == null)
            {
                return;
            }
            this.costume = costume;
            onSetCostume.OnNext(Unit.Default);
        }

        /// <summary>
        /// キャラクター衣装を外す
        /// </summary>
        public void RemoveCostume()
        {
            // Fires even when no costume was equipped.
            this.costume = null;
            onRemoveCostume.OnNext(Unit.Default);
        }

        /// <summary>
        /// キャラクターアクセサリを装備
        /// </summary>
        public void SetAccessory(AccessoryParts parts, EquipmentAccessoryItemData accessory)
        {
            // A null accessory leaves the slot unchanged, yet onSetAccessory still fires for that
            // part.
            if (accessory != null)
            {
                // Overwrites any accessory already on this part, and the replaced one gets no
                // remove notification.
                accessories[parts] = accessory;
            }

            onSetAccessory.OnNext(parts);
        }

        /// <summary>
        /// キャラクターアクセサリを装備
        /// </summary>
        public void SetAccessory(EquipmentAccessoryItemData accessory)
        {
            // The accessory must not be null, since its Parts property picks the slot.
            SetAccessory(accessory.Parts, accessory);
        }

        /// <summary>
        /// キャラクターアクセサリを外す
        /// </summary>
        public void RemoveAccessory(AccessoryParts parts)
        {
            // The indexer assignment adds a missing key, so even AccessoryParts.None can be
            // removed and fires the event.
            accessories[parts] = null;
            onRemoveAccessory.OnNext(parts);
        }

        /// <summary>
        /// 部位に対応するアクセサリを取得
        /// </summary>
        public EquipmentAccessoryItemData GetAccessory(AccessoryParts parts)
        {
            // Returns null for an empty part and throws KeyNotFoundException for a part that has
            // no slot.
            return accessories[parts];
        }

        /// <summary>
        /// 衣装を装備中か
        /// </summary>
        public bool HasCostume(EquipmentCostumeItemData costume)
        {
            // A null argument is never reported as equipped, even when no costume is worn.
            return costume != null && this.costume == costume;
        }

        /// <summary>
        /// アクセサリを装備中か
        /// </summary>
        public bool HasAccessory(EquipmentAccessoryItemData accessory)
        {
            // Checks only the slot of the accessory's own part, so the same item stored under
            // another part through the two-argument SetAccessory is not found.
            return accessory != null && accessories[accessory.Parts] == accessory;
        }
    }
}
