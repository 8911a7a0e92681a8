/*
 * Sound item data that adds a preview sprite to the ItemData fields, typed Sound, with the row's
 * category. The constructor leaves the sprite null.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class SoundItemData : ItemData
    {
        public Sprite PreviewImage => previewImage;

        /// <summary>サウンド用画像のフォルダへのパス</summary>
        private static readonly string PicturePrefabFolderPath = "Assets/Gardador-SBW/Texturers/Sound";
        [SerializeField]
        private Sprite previewImage;

        public SoundItemData(ItemID id,SoundItemExcelRow excelRow) : base(id, ItemType.Sound, excelRow.categoryNumber)
        {
            
        }
    }
}
