/*
 * Returns the occupied Transform.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyStageObjectOccupier
    {
        Transform GetOccupiedTransform();
    }
}
