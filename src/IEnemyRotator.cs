using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Computes the next rotation from deltaTime, position, current rotation and a rotate speed.
    /// </summary>
    public interface IEnemyRotator
    {
        Quaternion RotateUpdate(float deltaTime, Vector3 position, Quaternion currentRotation, float rotateSpeed);
    }
}
