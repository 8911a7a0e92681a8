/*
 * Records where each item is placed. ItemPlacementData holds one item ID with its world and stage
 * numbers, and ItemPlacementListData is the asset that exposes an array of them.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 各ステージでのアイテム配置位置情報
    /// </summary>
    [System.Serializable]
    public class ItemPlacementData
    {
        /// <summary>アイテムID</summary>
        public ItemID ID => id;
        /// <summary>アイテムが配置されているワールド番号</summary>
        public int World => world;
        /// <summary>アイテムが配置されているステージ番号</summary>
        public int Stage => stage;

        [SerializeField]
        private ItemID id;
        [SerializeField]
        private int world;
        [SerializeField]
        private int stage;

        /// <summary>
        /// World and stage stay 0 until SetPlacement is called.
        /// </summary>
        public ItemPlacementData(ItemID itemID)
        {
            this.id = itemID;
        }

        /// <summary>
        /// Both numbers are stored as given, without any range check.
        /// </summary>
        public void SetPlacement(int world,int stage)
        {
            this.world = world;
            this.stage = stage;
        }
    }

    [CreateAssetMenu(menuName = "SnowBros/Settings/ItemPlacementList")]
    public class ItemPlacementListData : ScriptableObject,IItemPlacementListData
    {
        public ItemPlacementData[] PlacementDatas => placementDatas;

        [SerializeField]
        private ItemPlacementData[] placementDatas;

        [SerializeField]
        private StageListData stageListData;
    }
}
