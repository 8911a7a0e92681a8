/*
 * Resolves an item's icon sprite in two steps. First the item ID is mapped to its item type
 * through the referenced item list data. Then the sprite group for that type is searched for an
 * entry with the same ID, whose addressable reference supplies the load key. The synchronous and
 * UniTask-based versions share this lookup and differ only in how the loader is called. Each step
 * returns null on a miss instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Kogane;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [Serializable]
    public class ItemIconSpriteData : IItemIconSpriteData
    {
        public AssetReference IconReferenceSprite => iconReferenceSprite;
        public ItemID FieldItemID => fieldItemID;

        [SerializeField] private AssetReference iconReferenceSprite;
        [SerializeField] [SearchableEnum] private ItemID fieldItemID;

        /// <summary>
        /// Sets only the ID; the icon reference stays unset until SetAssetReferenceAtlasedSprite
        /// supplies it.
        /// </summary>
        public ItemIconSpriteData(ItemID fieldItemID)
        {
            this.fieldItemID = fieldItemID;
        }

        public void SetAssetReferenceAtlasedSprite(AssetReference iconReferenceSprite)
        {
            this.iconReferenceSprite = iconReferenceSprite;
        }
    }

    [CreateAssetMenu(fileName = "ItemIconSpriteMasterData",
        menuName = "Gardador/SBW/ItemIconSpriteMasterData")]
    public class ItemIconSpriteMasterData : ScriptableObject, IItemIconSpriteMasterData
    {
        [Serializable]
        public class SpriteMasterData
        {
            public ItemType ItemType => itemType;
            public List<ItemIconSpriteData> DataList => dataList;

            /// <summary>
            /// These public fields sit alongside the read-only properties above; both expose the
            /// same data, but the fields can also be written directly.
            /// </summary>
            [SerializeField] public ItemType itemType;
            [SerializeField] public List<ItemIconSpriteData> dataList;

            /// <summary>
            /// Stores the given list itself, so later changes to that list show through DataList.
            /// </summary>
            public SpriteMasterData(ItemType itemType, List<ItemIconSpriteData> dataList)
            {
                this.itemType = itemType;
                this.dataList = dataList;
            }
        }

        [SerializeField] private List<SpriteMasterData> spriteMasterData;
        [SerializeField] private ItemListData itemListData;

        private static readonly string SpriteAtlasRootPath = "Assets/Gardador-SBW/Texturers/UI/SpriteAtlas";
        private static readonly string SoundSpriteAtlasPath = $"{SpriteAtlasRootPath}/Sound.spriteatlas";
        private static readonly string TreasureSpriteAtlasPath = $"{SpriteAtlasRootPath}/Treasure.spriteatlas";
        private static readonly string PictureSpriteAtlasPath = $"{SpriteAtlasRootPath}/PictureTreasureResult.spriteatlas";

        private readonly AddressableAssetLoader assetLoader = new();

        public Sprite GetIconSprite(ItemID fieldItemID)
        {
            var data = FindMasterData(fieldItemID);

            if (data == null)
            {
                return null;
            }

            var findData = data.DataList
                .FirstOrDefault(data => data.FieldItemID == fieldItemID);

            if (findData == null)
            {
                return null;
            }

            // Interpolation turns the reference's runtime key into a string, and that string, not
            // the reference object, is passed to the loader.
            return assetLoader.Load<Sprite>($"{findData.IconReferenceSprite.RuntimeKey}");
        }

        public async UniTask<Sprite> GetIconSpriteAsync(ItemID fieldItemID)
        {
            var data = FindMasterData(fieldItemID);

            if (data == null)
            {
                return null;
            }

            var findData = data.DataList
                .FirstOrDefault(data => data.FieldItemID == fieldItemID);

            if (findData == null)
            {
                return null;
            }

            return await assetLoader.LoadAsync<Sprite>($"{findData.IconReferenceSprite.RuntimeKey}");
        }

        /// <summary>
        /// Returns null when no group has the item's type; if several groups share a type, only the
        /// first one is searched.
        /// </summary>
        private SpriteMasterData FindMasterData(ItemID fieldItemID)
        {
            var itemType = itemListData.GetItemType(fieldItemID);
            return spriteMasterData.Find(data => data.ItemType == itemType);
        }
    }
}
