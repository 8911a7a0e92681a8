/*
 * Follows a path toward a destination: set the path from the current position, then advance it
 * each frame with the elapsed time and current pose, reading the outcome from a PathTracerResult.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPathTracer
    {
        void UpdatePath(Vector3 currentPosition, Vector3 destination);
        void MovementUpdate(out PathTracerResult result, float deltaTime, Vector3 currentPosition, Quaternion currentRotation);
        void SetSpeed(float speed,float rotateSpeed);
        bool HasArrived();
        bool EnableRotation { get; set; }
    }
}
