/*
 * Looks up the items that a stage unlocks in the item condition settings. TryGetDemoMovieItem
 * scans them for a movie, and Unlock marks all of them as obtained in the item condition
 * repository. A stage with no unlock data gives false or does nothing.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class StageRewardItemUnlocker : MonoBehaviour, IStageRewardItemUnlocker
    {
        [Inject] IItemConditionSettings itemConditionSettings;
        [Inject] IItemDataRepository itemDataRepository;
        [Inject] IItemConditionRepository itemConditionRepository;

        public bool TryGetDemoMovieItem(int world, int stage, out ItemID itemID)
        {
            // itemID is None whenever the method returns false.
            itemID = ItemID.None;

            if (!itemConditionSettings.TryGetUnlockItemData(world, stage, out var unlockStageItems))
            {
                return false;
            }

            // Contents and their items are scanned in order and the first Movie item wins; e.g.
            // items [A costume, B movie, C movie] yield B.
            foreach (var content in unlockStageItems.Contents)
            {
                foreach (var itemId in content.Items)
                {
                    var type = itemDataRepository.GetItemData(itemId).ItemType;
                    if (type != ItemType.Movie)
                    {
                        continue;
                    }

                    itemID = itemId;
                    return true;
                }
            }

            return false;
        }

        public void Unlock(int world, int stage)
        {
            if (!itemConditionSettings.TryGetUnlockItemData(world, stage, out var unlockStageItems))
            {
                return;
            }

            foreach (var content in unlockStageItems.Contents)
            {
                foreach (var itemId in content.Items)
                {
                    // Items that are already obtained are set again, so repeated calls just repeat
                    // the same write.
                    itemConditionRepository.SetIsItemObtained(itemId, true);
                }
            }
        }
    }
}
