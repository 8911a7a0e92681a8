/*
 * Each late update turns the object to face along the main camera's view axis, or against it when
 * isInverseForward is set.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class BillBoard : MonoBehaviour
    {
        [SerializeField]
        private bool isInverseForward = default;

        private Transform mainCamera = default;

        private void LateUpdate()
        {
            if (Camera.main == null) { return; }

            // The transform is cached once, so a new main camera is not followed while the cached
            // one still exists.
            if (mainCamera == null)
            {
                mainCamera = Camera.main.transform;
            }

            Vector3 forward = isInverseForward ? -mainCamera.forward : mainCamera.forward;
            Vector3 targetPos = transform.position - forward;
            transform.LookAt(targetPos);
        }
    }
}
