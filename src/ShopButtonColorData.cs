/*
 * Holds the shop's three button colours: one for a card that can be bought, and one each for the
 * two reasons it cannot, too few coins or a player character that cannot buy it. All values come
 * from the inspector.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "ShopButtonColorData", menuName = "Gardador/SBW/ShopButtonColorData")]
    public class ShopButtonColorData : ScriptableObject
    {
        [SerializeField] private Color purchasable;
        [SerializeField] private Color unpurchasableCoinShortage;
        [SerializeField] private Color unpurchasablePlayer;
        
        /// <summary>
        /// カード購入可能
        /// </summary>
        public Color Purchasable => purchasable;

        /// <summary>
        /// カード購入不可(所持金不足)
        /// </summary>
        public Color UnpurchasableCoinShortage => unpurchasableCoinShortage;

        /// <summary>
        /// カード購入不可(プレイヤーキャラ不可)
        /// </summary>
        public Color UnPurchasablePlayer => unpurchasablePlayer;
    }
}
