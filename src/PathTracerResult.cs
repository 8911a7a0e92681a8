/*
 * Holds one path-following result: a velocity vector and a rotation.
 */
using UnityEngine;

namespace Gardador.SBW
{
    // パス追従の結果
    public struct PathTracerResult
    {
        public Vector3 Velocity;
        public Quaternion Rotation;
    }
}
