/*
 * Asset exposing the shop items with the world each one unlocks in, alongside a reference to the
 * imported shop table.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/ShopItemList")]
    public class ShopItemListData : ScriptableObject, IShopItemListData
    {
        public ShopItemUnlockData[] ShopItems => shopItems;
        [SerializeField]
        private ShopItemUnlockData[] shopItems;

        [SerializeField]
        private ShopItemListExcelTable excelTable;
    }
}
