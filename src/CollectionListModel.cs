/*
 * Maps item categories to the names of their list-title localization tables. It also carries out
 * an unlock purchase through the injected purchaser and then saves through the collection model.
 */
using Gardador.SBW.Sound;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class CollectionListModel : ICollectionListModelSetter, ICollectionListModel
    {
        [Inject]
        private IItemPurchaser itemPurchaser = default;
        [Inject]
        private ICollectionModelSetter collectionModel = default;

        /// <summary>
        /// リストアイテムタイトルテーブルの参照を取得する
        /// </summary>
        /// <param name="type">アイテムの種類</param>
        public string GetTableReference(ItemType type)
        {
            // A category missing from the table logs a warning and returns string.Empty instead of
            // throwing.
            if (TableReferenceDictionary.TryGetValue(type, out string reference))
            {
                return reference;
            }
            Debug.LogWarning($"not found ItemType={type} in TableReferenceDictionary");
            return string.Empty;
        }

        /// <summary>
        /// アンロックを購入する
        /// </summary>
        /// <param name="content">アンロックする内容</param>
        public void OnPurchase(CollectionListItemContent content)
        {
            // Save runs after the purchase attempt whatever TryPurchase returns.
            itemPurchaser.TryPurchase(content.ItemData.ID, content.Price);
            collectionModel.Save();
        }

        /// <summary>
        /// Static and shared by every instance, with entries for Treasure, Picture, Sound and
        /// Movie.
        /// </summary>
        private static readonly Dictionary<ItemType, string> TableReferenceDictionary = new Dictionary<ItemType, string>
        {
            { ItemType.Treasure, "TreasureText" },
            { ItemType.Picture, "PictureText" },
            { ItemType.Sound, "SoundText" },
            { ItemType.Movie, "MovieText" },
        };
    }
}
