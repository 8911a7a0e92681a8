/*
 * Each LateUpdate copies the main camera's world position and rotation onto this object, and does
 * nothing while no camera is tagged main.
 */
using Cinemachine;
using UnityEngine;

namespace Gardador.SBW
{
    public class AudioListenerController : MonoBehaviour
    {
        void LateUpdate()
        {
            if (Camera.main == null) { return; }

            var camera                                      = Camera.main.transform;
            if (camera == null) { return; }

            transform.SetPositionAndRotation(camera.position, camera.rotation);
        }
    }
}
