/*
 * Displays one collection entry. SetContent fills the index, name, price and world-lock texts,
 * colours the price by whether it can be bought, and turns on only the cover matching CoverType;
 * the name shows only when uncovered. Selecting an uncovered entry scrolls its name, and
 * deselecting stops it.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class CollectionListItem : MonoBehaviour, ICollectionListItemSetter, ICollectionListItem
    {
        public enum CoverType
        {
            None,
            Purchasable,
            WorldLock,
            BoxGoldLock,
        }

        [SerializeField] private TMPro.TMP_Text indexText;

        [SerializeField] private ScrollText scrollText;

        [SerializeField] private TMPro.TMP_Text priceText;

        [SerializeField] private GameObject purchasableCover;

        [SerializeField] private LocalizeString worldLockText;
        [SerializeField] private GameObject worldLockCover;

        [SerializeField] private GameObject boxGoldLockText;

        [SerializeField] private ShopButtonColorData shopButtonColorData;

        public CollectionListItemContent Content { get; private set; }

        /// <summary>
        /// These read Content, so SetContent must run before OnSelect or OnDeselect.
        /// </summary>
        private bool IsCoverTypeNone => Content.CoverType == CoverType.None;
        private bool IsCoverTypePurchasable => Content.CoverType == CoverType.Purchasable;
        private bool IsCoverTypeWorldLock => Content.CoverType == CoverType.WorldLock;
        private bool IsCoverTypeBoxGoldLock => Content.CoverType == CoverType.BoxGoldLock;

        public void SetContent(CollectionListItemContent content)
        {
            Content = content;

            indexText.SetText(content.IndexText);

            //表示する情報

            //Name
            scrollText.SetContent(content.TableReference, content.NameEntryKey);
            scrollText.gameObject.SetActive(IsCoverTypeNone);

            //Price
            priceText.SetText(content.Price.ToString());
            // The price and world-lock texts are updated even while their covers are hidden.
            priceText.color = GetPriceColor(content);

            purchasableCover.SetActive(IsCoverTypePurchasable);

            //World
            worldLockText.SetArguments(content.WorldLockTextArguments);
            worldLockText.RefreshString();
            worldLockCover.SetActive(IsCoverTypeWorldLock);

            boxGoldLockText.SetActive(IsCoverTypeBoxGoldLock);
        }

        public void OnSelect()
        {
            // Covered entries hide the name, so there is nothing to scroll.
            if (IsCoverTypeNone)
            {
                scrollText.Play();
            }
        }

        public void OnDeselect()
        {
            if (IsCoverTypeNone)
            {
                scrollText.Stop();
            }
        }

        private Color GetPriceColor(CollectionListItemContent content)
        {
            // The order sets precedence: a player who cannot purchase gets UnPurchasablePlayer
            // even if coins are also short, and only after that does a shortage give
            // UnpurchasableCoinShortage.
            if (!content.IsPlayerPurchasable)
            {
                return shopButtonColorData.UnPurchasablePlayer;
            }

            if (!content.IsPurchasablePrice)
            {
                return shopButtonColorData.UnpurchasableCoinShortage;
            }

            return shopButtonColorData.Purchasable;
        }
    }
}
