/*
 * Returns the world positions where the player stands on the stage-clear display, one Transform
 * per tier.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Gardador.SBW
{
    public class PlayerStageClearLocations : MonoBehaviour
    {
        [SerializeField]
        private Transform[] locations = null;

        /// <summary>
        /// 座標を取得する
        /// </summary>
        /// <param name="tier">見せたい段数（一番上は1から）</param>
        /// <returns>座標</returns>
        public Vector3 GetLocation(int tier)
        {
            // Tiers count from 1 at the top, so tier 1 reads index 0.
            int index = tier - 1;
            return locations[index].position;
        }
    }
}
