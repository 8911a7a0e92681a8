/*
 * Contract for objects that accept an external force plus an acceleration.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IForceApplicible
    {
        void AddExternalForce(Vector3 force, Vector3 acceleration);
    }
}
