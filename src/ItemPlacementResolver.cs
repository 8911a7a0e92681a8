/*
 * Answers which items are placed in the field and, per world or per stage, how many of those
 * placed items have been obtained. Initialize indexes the placement list by item ID for direct
 * lookups. The count queries instead filter the placement list itself and ask the item condition
 * repository which IDs are obtained.
 */
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace Gardador.SBW
{
    public class ItemPlacementResolver : IInitializable, IItemPlacementResolver
    {
        [Inject] private IItemPlacementListData placementListData;
        [Inject] private IItemConditionRepository itemConditionRepository;

        private Dictionary<ItemID, ItemPlacementData> placementDictionary = new();

        /// <summary>
        /// A repeated item ID in the placement list makes Dictionary.Add throw.
        /// </summary>
        public void Initialize()
        {
            foreach (var item in placementListData.PlacementDatas)
            {
                placementDictionary.Add(item.ID, item);
            }
        }

        public bool IsPlacementItem(ItemID itemID)
        {
            return placementDictionary.ContainsKey(itemID);
        }

        public ItemPlacementData GetPlacementData(ItemID itemID)
        {
            placementDictionary.TryGetValue(itemID, out var data);
            return data;
        }

        /// <summary>
        /// Example: if world 1 lists five placements and three of those items are obtained, the
        /// result is (3, 5).
        /// </summary>
        public (int acquired, int total) GetWorldPlacementItemCount(int world)
        {
            var itemIDs = GetWorldPlacementItems(world);
            var obtainedCount = itemConditionRepository.GetObtainedItemCount(itemIDs);
            // The ID query is lazy, so it is enumerated once here and once inside
            // GetObtainedItemCount.
            var total = itemIDs.Count();
            return (obtainedCount, total);
        }

        public (int acquired, int total) GetStagePlacementItemCount(int world, int stage)
        {
            var itemIDs = GetStagePlacementItems(world, stage);
            var obtainedCount = itemConditionRepository.GetObtainedItemCount(itemIDs);
            var total = itemIDs.Count();
            return (obtainedCount, total);
        }

        private IEnumerable<ItemID> GetWorldPlacementItems(int world)
        {
            return placementListData.PlacementDatas
                        .Where(x => x.World == world)
                        .Select(x => x.ID);
        }

        private IEnumerable<ItemID> GetStagePlacementItems(int world, int stage)
        {
            return placementListData.PlacementDatas
                        .Where(x => x.World == world && x.Stage == stage)
                        .Select(x => x.ID);
        }
    }
}
