/*
 * Exposes an enemy's base position and rotation alongside its stage object reference.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyBasePositionGetter
    {
        Vector3 BasePosition { get; }
        Quaternion BaseRotation { get; }

        EnemyStageObjectReference StageObjectReference { get; }
    }
}
