/*
 * Marks tutorials as unlocked by writing their names into the game save. The names come from
 * tutorial condition settings, looked up by world and stage, by item ID together with item type,
 * or taken from the default list when a new game starts. Initialize subscribes to the new-game
 * event and Dispose ends that subscription, so the two must be called as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Gardador.SBW
{
    public class TutorialUnlocker : ITutorialUnlocker, Zenject.IInitializable, IDisposable
    {
        [Zenject.Inject] private ITutorialConditionSettings tutorialConditionSettings;
        [Zenject.Inject] private ISaveDataHolder saveDataHolder;
        [Zenject.Inject] private ISaveLoadEvent saveLoadEvent;
        [Zenject.Inject] private IItemListData itemList;
        [Zenject.Inject] private IItemConditionSettings itemConditionSettings;

        private readonly CompositeDisposable disposables = new CompositeDisposable();

        public void Initialize()
        {
            saveLoadEvent.OnNewGameStarted
                .Subscribe(_ =>
                {
                    // 最初から始まる時は完全にスキップするようにする
                    SetTutorialNames(tutorialConditionSettings.DefaultUnlockTutorialNames);
                })
                .AddTo(disposables);
        }

        public void Unlock(int world, int stage)
        {
            // A stage with no entry in the settings writes nothing.
            if (!tutorialConditionSettings.TryGetUnlockItemData(world, stage, out var names))
            {
                return;
            }

            SetTutorialNames(names);
        }

        public void Unlock(ItemID itemId)
        {
            var isUnlockable = IsUnlockable(itemId);

            // Default equipment for any accessory part, and items obtained from the start, never
            // unlock tutorials.
            if (!isUnlockable)
            {
                return;
            }

            var names = new List<string>();
            // Names listed for the item itself are added before names for its item type; a name
            // listed under both is written twice.
            tutorialConditionSettings.TryGetUnlockItemData(itemId, out var itemNames);
            tutorialConditionSettings.TryGetUnlockItemData(itemList.GetItemType(itemId), out var itemTypeNames);

            names.AddRange(itemNames);
            names.AddRange(itemTypeNames);

            SetTutorialNames(names.ToArray());
            return;

            bool IsUnlockable(ItemID id)
            {
                // 初期武器の場合はアンロック出来ない
                foreach (var part in (AccessoryParts[])Enum.GetValues(typeof(AccessoryParts)))
                {
                    if (itemConditionSettings.TryGetDefaultEquipment(part,
                            out var defaultEquipmentId) && id == defaultEquipmentId)
                    {
                        return false;
                    }
                }

                // 初期獲得済みアクセサリのフィールドアイテムの場合はアンロック出来ない
                if (itemConditionSettings.DefaultObtainedItems.Contains(id))
                {
                    return false;
                }

                return true;
            }
        }

        public void Dispose()
        {
            disposables.Dispose();
        }

        private void SetTutorialNames(string[] names)
        {
            // Each name is written to the save separately, so an empty array changes nothing.
            foreach (var name in names)
            {
                saveDataHolder.GameSave.SetTutorialName(name);
            }
        }
    }
}
