/*
 * Picture item data that adds Addressables references to a model prefab and an expand-image
 * sprite, typed Picture, with the row's category. The two static strings hold fixed asset folder
 * and atlas paths.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.U2D;
using UnityEngine.Profiling.Memory.Experimental;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    [Serializable]
    public class PictureItemData : ItemData
    {
        public AssetReferenceGameObject ModelPrefabAsset => modelPrefabAsset;
        public AssetReference ExpandImageSpriteAsset => expandImageSpriteAsset;

        private static readonly string PrefabFolderPath = "Assets/Gardador-SBW/Prefabs/Pictures";
        private static readonly string SpriteAtlasFolderPath = "Assets/Gardador-SBW/Texturers/PictureExpand/PictureExpand.spriteatlas";
        [SerializeField]
        private AssetReferenceGameObject modelPrefabAsset;
        [SerializeField]
        private AssetReference expandImageSpriteAsset;

        /// <summary>
        /// Only the base fields are set here, so both asset references are null right after
        /// construction.
        /// </summary>
        public PictureItemData(ItemID id,PictureItemExcelRow excelRow) : base(id, ItemType.Picture, excelRow.categoryNumber)
        {         

        }
    }
}
