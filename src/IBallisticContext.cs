/*
 * A flight path: started from a position and rotation, then stepped by delta time, writing each
 * next pose into a BallisticResult until IsCompleted.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IBallisticContext
    {
        bool IsCompleted { get; }

        void Start(Vector3 startPosition, Quaternion startRotation);

        void Update(ref BallisticResult result, float deltaTime, Vector3 currentPosition, Quaternion currentRotation);
    }
}
