/*
 * Exposes a boss's camera target transform.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IBossEnemyCameraTarget
    {
        Transform CameraTarget { get; }
    }
}
