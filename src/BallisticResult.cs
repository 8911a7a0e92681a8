/*
 * Position and rotation that a ballistic context's Update writes out on each step.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public struct BallisticResult
    {
        public Vector3 Position;

        public Quaternion Rotation;
    }
}
