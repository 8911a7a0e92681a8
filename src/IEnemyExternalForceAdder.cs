/*
 * Adds an external force vector to an enemy.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyExternalForceAdder
    {
        void AddExternalForce(Vector3 force);
    }
}
