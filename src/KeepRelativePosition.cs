/*
 * Keeps the object at the offset from the pivot that it had at Start, and follows the pivot's
 * moves every late update.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class KeepRelativePosition : MonoBehaviour
    {
        [SerializeField]
        private GameObject pivot;

        private Vector3 offset;

        private void Start()
        {
            offset = transform.position - pivot.transform.position;
        }

        private void LateUpdate()
        {
            transform.position = pivot.transform.position + offset;
        }
    }
}
