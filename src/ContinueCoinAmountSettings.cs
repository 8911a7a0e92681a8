/*
 * Looks up how many coins a continue costs for a given world and difficulty, using the per-world
 * rows edited on the asset.
 */
using System.Linq;
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/ContinueCoinAmount")]
    public class ContinueCoinAmountSettings : ScriptableObject, IContinueCoinAmountSettings
    {
        /// <summary>
        /// Rows are matched by World. If two rows share a world, only the first one in array order
        /// is ever used, and a world with no row costs 0 coins.
        /// </summary>
        [SerializeField]
        private ContinueCoinAmount[] continueCoinAmounts;

        /// <summary>
        /// 該当ワールドのコンティニュー必要コイン枚数を返す
        /// </summary>
        /// <param name="difficulty"></param>
        /// <param name="world"></param>
        /// <returns></returns>
        public int GetRequiredCoinAmount(DifficultyType difficulty, int world)
        {
            // 該当ワールドの必要コイン枚数を探す
            var target = continueCoinAmounts
                .Where(x => x.World == world)
                .FirstOrDefault();

            // 取れなければ初期値で対応
            if( target == null ) return 0;

            // 難易度に対応した必要コイン枚数を返す。
            return target.GetRequiredAmount(difficulty);
        }
    }
}
