/*
 * Resets the object's world rotation to zero every frame, whatever its parent does.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class FixRotation : MonoBehaviour
    {
        private void Update()
        {
            transform.eulerAngles = Vector3.zero;
        }
    }
}
