/*
 * Base for shape assets that test a target point against a shape placed at a given position and
 * rotation.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public abstract class BoundedShape : ScriptableObject
    {
        public abstract bool Within(Vector3 selfPosition, Quaternion selfRotation, Vector3 targetPosition);
    }
}
