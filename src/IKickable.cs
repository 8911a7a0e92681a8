using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// An object that can be kicked and that counts the extra kicks it has received.
    /// </summary>
    public interface IKickable : IFieldObject
    {
        /// <summary>
        /// Kick is only meant to be applied while this is true.
        /// </summary>
        bool IsKickable { get; }

        /// <summary>
        /// キックされた回数
        /// </summary>
        int AdditionalKickedCount { get; }

        /// <summary>
        /// キックされたときの処理
        /// </summary>
        /// <param name="force">加えられる力</param>
        void Kick(Vector3 force);
    }
}
