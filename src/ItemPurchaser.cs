/*
 * Buys a shop item with sushi coins. It checks the balance, spends the price, records the coins
 * spent, marks the item obtained and then checks purchase achievements.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ショップでアイテムを購入する処理を実行するクラス
    /// </summary>
    public class ItemPurchaser : IItemPurchaser
    {
        [Inject] private ISushiCoinSetter sushiCoinSetter;
        [Inject] private IItemConditionRepository itemConditionRepository;
        [Inject] private ISaveDataHolder saveDataHolder;
        [Inject] private AchievementContentsUnlocker achievementUnlocker;

        public bool TryPurchase(ItemID itemID, int price)
        {
            // A price equal to the balance is allowed. When the purchase is refused, nothing
            // changes.
            if (sushiCoinSetter.Count.Value < price)
            {
                return false;
            }

            sushiCoinSetter.Consume(price);
            saveDataHolder.GameSave.AddNumberOfCoinsUsed(price);
            itemConditionRepository.SetIsItemObtained(itemID, true);

            // Purchase achievements are judged on the running total of coins spent, which is read
            // after this purchase has been added.
            var numberOfCoinsUsed = saveDataHolder.GameSave.TotalNumberOfCoinsUsed;
            achievementUnlocker.UnlockItemPurchaseAchievements(numberOfCoinsUsed);

            return true;
        }
    }
}
