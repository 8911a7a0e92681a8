/*
 * Counts, heights and scatter radii for spawning sushi and gift bags. GetSushiSpawnRadius maps a
 * spawn count lying between the base count and the max count onto the range from the minimum
 * radius to the maximum radius.
 */
using UnityEngine;

namespace  Gardador.SBW
{
    /// <summary>
    /// 獲得報酬スポナー設定
    /// </summary>
    [CreateAssetMenu(menuName = "SnowBros/Settings/PrizeSpawner")]
    public class PrizeSpawnerSettings : ScriptableObject , IPrizeSpawnerSettings
    {
        [SerializeField, Header("基礎寿司生成数")]
        private int sushiSpawnNum = 3;
        public int SushiSpawnNum => sushiSpawnNum;
        
        [SerializeField, Header("一度に生成する寿司の最大数")]
        private int sushiSpawnNumMax = 10;
        public int SushiSpawnNumMax => sushiSpawnNumMax;

        [SerializeField, Header("ご祝儀袋生成数")]
        private int giftbugSpawnNum = 3;
        public int GiftbugSpawnNum => giftbugSpawnNum;

        [SerializeField, Header("寿司分散範囲(最小)")]
        private float sushiSpawnRadiusMin = 2;
        
        [SerializeField, Header("寿司分散範囲(最大)")]
        private float sushiSpawnRadiusMax = 2;
        
        [SerializeField, Header("寿司生成高さ")]
        private float sushiSpawnHeight = 0.5F;
        public float SushiSpawnHeight => sushiSpawnHeight;
        
        [SerializeField, Header("ご祝儀袋生成高さ")]
        private float giftSpawnHeight = 1;
        public float GiftSpawnHegiht => giftSpawnHeight;

        /// <summary>
        /// InverseLerp clamps t to the range 0 to 1. With counts 3 to 10 and a spawnCount of 6, t =
        /// 3/7 ≈ 0.43, so radii from 2 to 4 would give about 2.86. Counts of 3 or less give the
        /// minimum radius, as does equal base and max counts, since t is then 0. Both default radii
        /// are 2, so by default the result is 2 for any count.
        /// </summary>
        public float GetSushiSpawnRadius(int spawnCount)
        {
            var t = Mathf.InverseLerp(sushiSpawnNum, sushiSpawnNumMax, spawnCount);
            return Mathf.Lerp(sushiSpawnRadiusMin, sushiSpawnRadiusMax, t);
        }
    }
}
