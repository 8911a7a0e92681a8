using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="UnityEngine.Camera"/> を注視する。
    /// 注視している方向へ向けて回転させる。
    /// </summary>
    public interface ILookAtCamera
    {
        /// <summary>
        /// Camera this object turns toward.
        /// </summary>
        Camera Camera { get; }
        /// <summary>
        /// Rotation applied while facing the camera.
        /// </summary>
        Vector3 Rotation { get; }
    }
}
