/*
 * Copies the target's world position onto this object every late update, leaving rotation
 * unchanged.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class PositionTracker : MonoBehaviour
    {
        [SerializeField]
        private Transform target;

        private void LateUpdate()
        {
            transform.position = target.position;
        }
    }
}
