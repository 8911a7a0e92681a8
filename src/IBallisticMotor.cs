/*
 * Moves a body along a ballistic context; it can also teleport or stop.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IBallisticMotor
    {
        void Execute(IBallisticContext context);

        void Teleport(Vector3 position, Quaternion rotation);

        void Stop();
    }
}
