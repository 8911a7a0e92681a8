using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ナビゲーターの左右の移動局面を決める機能
    /// </summary>
    /// <remarks>
    /// 右送りか左送りかを決める機能
    /// </remarks>
    public interface ISidePositionDecider
    {
        /// <summary>
        /// 次の左右の狙う方向を決める
        /// </summary>
        /// <returns>狙う方向</returns>
        Vector3 CalculateNextDirection();
    }
}
