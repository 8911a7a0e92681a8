/*
 * Asset that gathers the game's items into one combined array and into arrays per category. It
 * resolves an item ID to its item type by searching the combined array.
 */
using System.Linq;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲーム内のアイテム情報をまとめたもの
    /// </summary>
    [CreateAssetMenu(menuName = "SnowBros/Settings/ItemList")]
    public class ItemListData : ScriptableObject,IItemListData
    {
        public ItemData[] Items => items;

        public FieldItemData[] FieldItems => fieldItems;
        public AbilityItemData[] AbilityItems => abilityItems;
        public EquipmentItemData[] EquipmentItems => equipmentItems;
        public TreasureItemData[] TreasureItems => treasureItems;
        public PictureItemData[] PictureItems => pictureItems;
        public SoundItemData[] SoundItems => soundItems;
        public MovieItemData[] MovieItems => movieItems;

        /// <summary>
        /// SerializeReference stores each element with its own runtime subclass, which the abstract
        /// EquipmentItemData element type requires.
        /// </summary>
        [SerializeReference]
        private ItemData[] items;
        [SerializeReference]
        private FieldItemData[] fieldItems;
        [SerializeReference]
        private AbilityItemData[] abilityItems;
        [SerializeReference]
        private EquipmentItemData[] equipmentItems;
        [SerializeReference]
        private TreasureItemData[] treasureItems;
        [SerializeReference]
        private PictureItemData[] pictureItems;
        [SerializeReference]
        private SoundItemData[] soundItems;
        [SerializeReference]
        private MovieItemData[] movieItems;

        [SerializeField]
        private ItemListExcelTable itemListExcelTable;
        public ItemType GetItemType(ItemID itemID)
        {
            // Only the items array is searched; the category arrays are not consulted. Where is
            // lazy, so Any and FirstOrDefault each scan from the start, and the first match wins
            // when IDs repeat.
            var d = this.items.Where(x => x.ID == itemID);
            if (d.Any())
            {
                return d.Select(x => x.ItemType).FirstOrDefault();
            }
            // An ID held by no item maps to Unknown.
            return ItemType.Unknown;
        }
    }
}
