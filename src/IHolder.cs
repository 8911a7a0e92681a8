using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// IHoldableオブジェクトを持つことができるインターフェース
    /// </summary>
    public interface IHolder
    {
        /// <summary>
        /// IHoldableオブジェクトの親として保持する
        /// </summary>
        Transform Transform { get; }

        /// <summary>
        ///  運搬時の移動速度の割合
        /// </summary>
        float MoveSpeed { get; }
    }
}
