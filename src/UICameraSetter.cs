/*
 * Waits until a main camera exists, then finds the first camera in its URP camera stack whose
 * layer is in the UI layer mask. It assigns that camera as the world camera of the first Canvas
 * found on this object or its children.
 */
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace Gardador.SBW
{
    public class UICameraSetter : MonoBehaviour
    {
        private async void Start()
        {
            // Checks on every Update until Camera.main is found, since the main camera may not
            // exist yet when Start runs.
            await UniTask.WaitUntil(() => Camera.main != null, PlayerLoopTiming.Update);

            // FirstOrDefault yields null when no stacked camera is on the UI layer, and that null
            // is what gets assigned.
            var uiCam = Camera.main.GetUniversalAdditionalCameraData().cameraStack.FirstOrDefault(x => ((LayerMask)LayerMask.GetMask("UI")).Includes(x.gameObject.layer));

            transform.GetComponentInChildren<Canvas>().worldCamera = uiCam;
        }
    }
}
