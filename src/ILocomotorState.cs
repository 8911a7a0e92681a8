using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 移動状態のインターフェース
    /// </summary>
    public interface ILocomotorState
    {
        /// <summary>
        /// 位置
        /// </summary>
        Vector3 Position { get; }

        /// <summary>
        /// 回転
        /// </summary>
        Quaternion Rotation { get; }

        /// <summary>
        /// 移動速度
        /// </summary>
        Vector3 Velocity { get; }

        /// <summary>
        /// 回転速度
        /// </summary>
        float RotateVelocity { get; }

        /// <summary>
        /// グランド上に居るか
        /// </summary>
        bool Grounded { get; }

        /// <summary>
        /// 凍っているか
        /// </summary>
        bool IsFrozen { get; }
    }
}
