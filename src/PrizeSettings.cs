/*
 * Prize tuning in an asset that answers lookups by ItemID. GetLifeTime and GetScore handle
 * Score_Giftbug and Score_GreenTea on their own and send every other ID down the sushi path.
 * GetMatchSushiDatas returns the sushi entries whose combo threshold is the highest one that the
 * hit combo reaches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 獲得報酬（寿司,ご祝儀袋）設定
    /// </summary>
    [CreateAssetMenu(menuName = "SnowBros/Settings/Prize")]
    public class PrizeSettings : ScriptableObject, IPrizeSettings
    {
        [SerializeField, Header("獲得時の移動時間")]
        private float getMoveDuration = 0.3F;
        
        [SerializeField, Header("獲得時のターゲット高さ")]
        private float getMoveHeight = 1.5F;

        [SerializeField, Header("寿司データ")]
        private List<PrizeSushiData> sushiData;

        [SerializeField, Header("寿司の寿命")]
        private float sushiLifeTime = 60F;

        [SerializeField, Header("ご祝儀袋データ")]
        private PrizeGiftbugData giftbugData;
        
        [SerializeField, Header("ご祝儀袋の寿命")]
        private float giftbugLifeTime = 60F;
        
        [SerializeField, Header("お茶データ")]
        private PrizeGreenTeaData greenTeaData;
        
        public float GetMoveDuration => getMoveDuration;
        public float GetMoveHeight => getMoveHeight;

        public float GetLifeTime(ItemID itemID)
        {
            switch (itemID)
            {
                case ItemID.Score_Giftbug:
                    return giftbugLifeTime;
                case ItemID.Score_GreenTea:
                    // Green tea uses a fixed 1000000 instead of a serialized lifetime.
                    return 1000000F;
                default:
                    return sushiLifeTime;
            }
        }
        
        public int GetScore(ItemID itemID)
        {
            switch (itemID)
            {
                case ItemID.Score_Giftbug:
                    return giftbugData.Score;
                case ItemID.Score_GreenTea:
                    return greenTeaData.Score;
                default:
                    // Any other ID is looked up in sushiData; the first match wins, and First
                    // throws InvalidOperationException when no entry has that ID.
                    return sushiData.Where(data => data.ItemID == itemID).First().Score;
            }
        }

        public IEnumerable<PrizeSushiData> GetMatchSushiDatas(int hitComboCount)
        {
            // Example: with thresholds 1, 3, 3 and 5 and a hitComboCount of 4, the filter keeps 1,
            // 3 and 3; the max is 3, so both entries with 3 come back. A count below every
            // threshold returns an empty array. The result is lazy and reads sushiData again each
            // time it is enumerated.
            var targets = sushiData.Where(data => data.ComboCount <= hitComboCount);
            if (targets.Any())
            {
                var max = targets.Max(data => data.ComboCount);
                return targets.Where(data => data.ComboCount == max);
            }

            return Array.Empty<PrizeSushiData>();
        }
    }
}
