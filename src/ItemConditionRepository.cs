/*
 * Holds the obtained and confirmed flags for each item in the item list data, keyed by item ID,
 * and keeps them in step with the save file. Initialize builds a fresh flag object per item. It
 * then subscribes so that loading a save rebuilds the table and applies the saved flags, saving
 * copies the flags into the save data, and a new game marks the default items as obtained and
 * confirmed. Queries treat an ID with no entry as neither obtained nor confirmed. Setting the
 * obtained flag through the public methods also unlocks get-item achievements, while the load and
 * new-game paths skip them.
 */
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 全アイテムの条件クラスを管理する
    /// </summary>
    public class ItemConditionRepository : IItemConditionRepository, IInitializable, System.IDisposable
    {
        [Inject] private ISaveLoadEvent saveLoadEvent;
        [Inject] private IItemListData itemListData;
        [Inject] private IItemConditionSettings settings;
        [Inject] private IAchievementContentsUnlocker achievementUnlocker;
        [Inject] private ITutorialUnlocker tutorialUnlocker;

        /// <summary>
        /// Each registered item has one entry, and every run of InitConditions replaces the entries
        /// rather than merging into them.
        /// </summary>
        private readonly Dictionary<ItemID, ItemCondition> itemConditionDictionary = new();

        private readonly CompositeDisposable disposables = new();

        public bool HasItem(ItemID itemID)
        {
            if (!TryGetItemCondition(itemID, out var condition))
            {
                return false;
            }

            return condition.IsObtained;
        }

        /// <summary>
        /// Stops at the first item that isn't obtained. An empty sequence yields true.
        /// </summary>
        public bool HasAllItems(IEnumerable<ItemID> itemIDs)
        {
            foreach (var itemID in itemIDs)
            {
                if (!HasItem(itemID))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Example: for IDs A, B and C where only B is obtained, the result is 1. Unknown IDs count
        /// as not obtained.
        /// </summary>
        public int GetObtainedItemCount(IEnumerable<ItemID> itemIDs)
        {
            var count = 0;
            foreach (var itemID in itemIDs)
            {
                if (HasItem(itemID))
                {
                    count++;
                }
            }

            return count;
        }

        public bool IsItemConfirmed(ItemID itemID)
        {
            if (!TryGetItemCondition(itemID, out var condition))
            {
                return false;
            }

            return condition.IsConfirmed;
        }

        /// <summary>
        /// Follows the same short-circuit rule as HasAllItems: empty input gives true, and the
        /// first unconfirmed ID returns false.
        /// </summary>
        public bool IsAllItemsConfirmed(IEnumerable<ItemID> itemIDs)
        {
            foreach (var itemID in itemIDs)
            {
                if (!IsItemConfirmed(itemID))
                {
                    return false;
                }
            }

            return true;
        }

        public bool TryGetItemCondition(ItemID itemID, out IItemCondition condition)
        {
            condition = null;
            if (itemConditionDictionary.TryGetValue(itemID, out var foundCondition))
            {
                condition = foundCondition;
                return true;
            }

            return false;
        }

        /// <summary>
        /// This public path always passes true, so callers outside this class trigger get-item
        /// achievements for registered items.
        /// </summary>
        public void SetIsItemObtained(ItemID itemID, bool value)
        {
            SetIsItemObtained(itemID, value, true);
        }

        public void SetIsItemsObtained(IEnumerable<ItemID> itemIDs, bool value)
        {
            foreach (var itemID in itemIDs)
            {
                SetIsItemObtained(itemID, value, true);
            }
        }

        /// <summary>
        /// IDs with no entry are ignored without any error.
        /// </summary>
        public void SetIsItemConfirmed(ItemID itemID, bool value)
        {
            if (itemConditionDictionary.TryGetValue(itemID, out var foundCondition))
            {
                foundCondition.SetIsConfirmed(value);
            }
        }

        /// <summary>
        /// True when every gold present reward of the mission is already obtained. A mission with
        /// no such rewards gives true.
        /// </summary>
        public bool HasAllMissionRewardItems(MissionData missionData)
        {
            return HasAllItems(missionData.RewardGoldPresentItems);
        }

        public void Initialize()
        {
            // Builds the table first, so lookups work even before a save is loaded or a new game
            // starts.
            InitConditions();

            saveLoadEvent.OnSavedataLoaded
                .Subscribe(result => Load(result.GameSave.ItemAcquisitionDictionary))
                .AddTo(disposables);
            saveLoadEvent.OnBeforeSaveGameData
                .Subscribe(Save)
                .AddTo(disposables);
            saveLoadEvent.OnNewGameStarted
                .Subscribe(_ => ApplyDefaultObtainedItems())
                .AddTo(disposables);
        }

        public void Dispose()
        {
            disposables.Dispose();
        }

        /// <summary>
        /// セーブデータに保存
        /// </summary>
        private void Save(GameSaveData gameSaveData)
        {
            // Clears the save's dictionary so that entries no longer registered here don't remain.
            // It then writes new flag objects, so the save data holds no reference to the live
            // ones.
            var itemAcquisitionDictionary = gameSaveData.ItemAcquisitionDictionary;
            itemAcquisitionDictionary.Clear();
            
            foreach (var pair in itemConditionDictionary)
            {
                var id = pair.Key;
                var condition = pair.Value;
                var newCondition = new ItemCondition();
                newCondition.SetIsObtained(condition.IsObtained);
                newCondition.SetIsConfirmed(condition.IsConfirmed);
                itemAcquisitionDictionary.TryAdd(id, newCondition);
            }
        }

        /// <summary>
        /// セーブデータから読み込み
        /// </summary>
        private void Load(ItemAcquisitionDictionary loadedDictionary)
        {
            // Rebuilding first gives every item a fresh flag object, so an item missing from the
            // save doesn't keep the state it had in the previous session.
            InitConditions();

            foreach (var item in loadedDictionary.Dictionary)
            {
                var itemID = item.Key;
                var value = item.Value;
                // Passes false so that restoring a save doesn't unlock get-item achievements
                // again. Saved IDs that have no entry in the table gain none.
                SetIsItemObtained(itemID, value.IsObtained, false);
                SetIsItemConfirmed(itemID, value.IsConfirmed);
            }
        }

        /// <summary>
        /// ConditionをDictionaryに登録
        /// </summary>
        private void InitConditions()
        {
            // Each category is registered through the indexer, so an ID that appears in two
            // categories ends up with a single entry.
            itemConditionDictionary.Clear();

            RegisterItems(itemListData.AbilityItems);
            RegisterItems(itemListData.EquipmentItems);
            RegisterItems(itemListData.TreasureItems);
            RegisterItems(itemListData.PictureItems);
            RegisterItems(itemListData.SoundItems);
            RegisterItems(itemListData.MovieItems);

            void RegisterItems(IEnumerable<ItemData> items)
            {
                foreach (var item in items)
                {
                    itemConditionDictionary[item.ID] = new ItemCondition();
                }
            }
        }

        /// <summary>
        /// 初期所持アイテムを手に入れた状態にする
        /// </summary>
        private void ApplyDefaultObtainedItems()
        {
            // Marks each default item as both obtained and confirmed without unlocking
            // achievements. IDs that aren't in the table are skipped, except for the tutorial
            // unlock.
            foreach (var itemID in settings.DefaultObtainedItems)
            {
                SetIsItemObtained(itemID, true, false);
                SetIsItemConfirmed(itemID, true);
            }
        }

        /// <summary>
        /// The achievement unlock happens only for registered IDs, but the tutorial unlock runs for
        /// every ID passed in, registered or not.
        /// </summary>
        private void SetIsItemObtained(ItemID itemID, bool value, bool isUnlockAchievement)
        {
            if (itemConditionDictionary.TryGetValue(itemID, out var condition))
            {
                condition.SetIsObtained(value);

                if (isUnlockAchievement)
                {
                    achievementUnlocker.UnlockGetItemAchievements(itemID);
                }
            }

            tutorialUnlocker.Unlock(itemID);
        }
    }
}
