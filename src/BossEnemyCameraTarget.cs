/*
 * Exposes this object's own transform as the boss camera target.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class BossEnemyCameraTarget: MonoBehaviour,IBossEnemyCameraTarget
    {
        public Transform CameraTarget => this.transform;
    }
}
