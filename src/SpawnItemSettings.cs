/*
 * Serializable bundle of item spawn settings, with a setter for each field.
 * GetSpawnRequestItemList builds a SpawnRequestItemList by adding the direct item, then the gold
 * present items with the alternative table, then the white present box lottery from the present
 * box table, in the same order ItemSpawnPoint uses.
 */
using Kogane;
using UnityEngine;

namespace Gardador.SBW
{
    [System.Serializable]
    public class SpawnItemSettings
    {
        [SerializeField]
        [SearchableEnum]
        private ItemID directSpawnItem;
        [SerializeField]
        [SearchableEnum]
        private ItemID[] goldPresentItems;
        [SerializeField]
        private string alternativeBoxTableID;
        [SerializeField]
        private string presentBoxTableID;

        public ItemID DirectSpawnItem => directSpawnItem;
        public ItemID[] GoldPresentItems => goldPresentItems;
        public string AlternativeBoxTableID => alternativeBoxTableID;
        public string PresentBoxTableID => presentBoxTableID;

        public void SetDirectSpawnItem(ItemID directSpawnItem)
        {
            this.directSpawnItem = directSpawnItem;
        }

        public void SetGoldPresentItems(ItemID[] goldPresentItems)
        {
            // The array reference is stored, not copied, so later edits by the caller change the
            // next request list.
            this.goldPresentItems = goldPresentItems;
        }

        public void SetAlternativeBoxTableID(string alternativeBoxTableID)
        {
            this.alternativeBoxTableID = alternativeBoxTableID;
        }

        public void SetPresentBoxTableID(string presentBoxTableID)
        {
            this.presentBoxTableID = presentBoxTableID;
        }

        public SpawnRequestItemList GetSpawnRequestItemList()
        {
            // A new list is created on each call, so callers never share one request.
            var itemList = new SpawnRequestItemList();
            itemList.AddDirectSpawnItem(directSpawnItem);
            itemList.AddGoldPresentBoxItems(goldPresentItems, alternativeBoxTableID);
            itemList.AddLotteryWhitePresentBox(presentBoxTableID);
            return itemList;
        }
    }
}
