/*
 * Appends a serialized camera to the main camera's URP camera stack once a main camera exists, and
 * removes it again on destroy.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Cysharp.Threading.Tasks;
using Gardador;

public class CameraStackSetter : MonoBehaviour
{
    [SerializeField] private Camera addCamera;
    UniversalAdditionalCameraData cameraData;

    async void Start()
    {
        if(addCamera.NullCast() == null) return;
        await UniTask.WaitUntil(() => Camera.main != null);
        cameraData = Camera.main.GetUniversalAdditionalCameraData();
        cameraData.cameraStack.Add(addCamera);
    }

    private void OnDestroy() 
    {
        // cameraData stays null if the object is destroyed before Start finished, hence the
        // null-conditional.
        cameraData.NullCast()?.cameraStack.Remove(addCamera);    
    }
}
