/*
 * Rotator that turns the current rotation toward a fixed target at a capped angular speed, using
 * either its own speed or the caller's.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyRotatorDirectRotation : IEnemyRotator
    {
        Quaternion rotation;
        float speed;
        bool overWriteSpeed;

        public void Setup(Quaternion rotation, bool overWriteSpeed, float speed)
        {
            this.rotation = rotation;
            this.overWriteSpeed = overWriteSpeed;
            this.speed = speed;
        }

        public Quaternion RotateUpdate(float deltaTime, Vector3 position, Quaternion currentRotation,
            float rotationSpeed)
        {
            var s = overWriteSpeed ? speed : rotationSpeed;
            // RotateTowards moves at most deltaTime times s degrees without overshooting; e.g. s
            // of 90 and deltaTime of 0.5 allow 45 degrees.
            return Quaternion.RotateTowards(currentRotation, rotation, deltaTime * s);
        }
    }
}
