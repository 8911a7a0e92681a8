using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Each frame turns this object to face the main camera's view direction in reverse.
    /// </summary>
    public class AutoLookCamera : MonoBehaviour
    {
        private Camera targetCamera;

        private void Start()
        {
            // The camera is read again only when it is missing, so a later change of main camera is not picked up while the old one remains.
            targetCamera = Camera.main;
        }

        private void LateUpdate()
        {
            if (targetCamera == null)
            {
                targetCamera = Camera.main;
                if (targetCamera == null)
                {
                    return;
                }
            }
            Vector3 direction = -targetCamera.transform.forward;
            transform.LookAt(transform.position + direction, Vector3.up);
        }
    }
}
