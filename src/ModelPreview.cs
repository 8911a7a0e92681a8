/*
 * Renders one instantiated prefab into an offscreen render texture through a look-at camera, and
 * lets input turn either that camera or the model's parent. Create must run first, because it
 * builds the texture and points the camera at it. ChangeModel destroys the previous instance and
 * resets the transforms and the camera yaw captured in Awake. It then instantiates the new prefab,
 * moves its descendants to a named layer and adds an AnimancerComponent when the prefab has an
 * Animator. PlayAnimation only works through that component, and OnDestroy releases the texture.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;
using Animancer;
using UnityEngine;

namespace Gardador.SBW
{
    public class ModelPreview : MonoBehaviour, IModelPreviewSetter, IModelPreview
    {
        [SerializeField]
        protected string previewLayerName = default!;

        [SerializeField]
        protected Transform modelParent = default!;

        [SerializeField]
        private LookAtCamera lookAtCamera = default!;

        [SerializeField]
        private RotateType rotateType;

        [SerializeField]
        private float rotateSpeedVertical;

        /// <summary>
        /// Null until Create runs. OnDestroy releases it and sets it back to null.
        /// </summary>
        private RenderTexture? renderTexture;

        private GameObject? previewPrefab;

        private AnimancerComponent? animancerComponent;

        /// <summary>
        /// Camera yaw read once in Awake. Every ChangeModel call restores it.
        /// </summary>
        private float defaultRotateY;

        public RenderTexture? RenderTexture => renderTexture;

        protected ILookAtCamera LookAtCamera => lookAtCamera;

        protected AnimancerComponent? AnimancerComponent
        {
            get => animancerComponent;
            set => animancerComponent = value;
        }

        /// <summary>
        /// Picks what UpdateRotateY turns: the look-at camera around the model, or the model parent
        /// under a fixed camera.
        /// </summary>
        private enum RotateType
        {
            Camera,
            Transform
        }

        public void Create(Vector2Int previewSize)
        {
            lookAtCamera.transform.localPosition = Vector3.zero;

            lookAtCamera.Camera.clearFlags = CameraClearFlags.SolidColor;
            lookAtCamera.Camera.forceIntoRenderTexture = true;

            // The size comes straight from previewSize, so (512, 512) gives a 512x512 float-format
            // target.
            renderTexture = new RenderTexture(previewSize.x, previewSize.y, 1, RenderTextureFormat.ARGBFloat, RenderTextureReadWrite.Default);
            renderTexture.name = nameof(ModelPreview);
            lookAtCamera.Camera.targetTexture = renderTexture;
            renderTexture.Create();
        }

        public void ChangeModel(GameObject? prefab)
        {
            if (previewPrefab != null)
            {
                // The component sits on the instance that is about to be destroyed, so its
                // reference is dropped with it.
                animancerComponent = null;
                Destroy(previewPrefab!);
            }

            // Transform-mode rotation changes modelParent's angles, so they are zeroed here as
            // well as the camera yaw.
            modelParent.localPosition = Vector3.zero;
            modelParent.localEulerAngles = Vector3.zero;

            // Each new model starts from the camera angle captured in Awake, not from where the
            // user last rotated.
            lookAtCamera.SetRotationY(defaultRotateY);

            // A null prefab only clears the preview.
            if (prefab == null) return;

            previewPrefab = Instantiate(prefab, modelParent);
            previewPrefab!.transform.localPosition = Vector3.zero;
            previewPrefab.transform.localEulerAngles = Vector3.zero;

            var previewLayer = LayerMask.NameToLayer(previewLayerName);
            // GetComponentsInChildren returns the root first and skips inactive objects, so
            // Skip(1) relabels only active descendants, and the root keeps its layer.
            foreach (var child in EnumChildrenRecursive(previewPrefab.transform))
            {
                child.gameObject.layer = previewLayer;
            }

            var animator = previewPrefab.GetComponent<Animator>();

            if (animator != null)
            {
                // Added to the instance itself, so it is destroyed together with the model on the
                // next ChangeModel.
                animancerComponent = previewPrefab.AddComponent<AnimancerComponent>();
                animancerComponent.Animator = animator;
            }

            return;

            static IEnumerable<Transform> EnumChildrenRecursive(Transform parent) =>
                parent.GetComponentsInChildren<Transform>().Skip(1);
        }

        public void PlayAnimation(AnimationClip animationClip)
        {
            // No-op when no model is loaded or the loaded prefab had no Animator.
            if (animancerComponent == null)
                return;

            // Restarts the clip at time 0, and Evaluate applies that pose at once instead of
            // waiting for the next update.
            animancerComponent.Play(animationClip).NormalizedTime = 0f;
            animancerComponent.Evaluate();

            // The root is zeroed again after evaluating, so any movement the clip applies to it is
            // discarded.
            previewPrefab!.transform.localPosition = Vector3.zero;
            previewPrefab.transform.localEulerAngles = Vector3.zero;
        }

        public void UpdateRotateY(float value)
        {
            switch (rotateType)
            {
                case RotateType.Camera:
                    // The change scales with frame time: value 1, deltaTime 0.016 and speed 90 add
                    // 1.44 degrees this frame.
                    lookAtCamera.SetRotationY(lookAtCamera.Rotation.y + value * (Time.deltaTime * rotateSpeedVertical));
                    break;

                case RotateType.Transform:
                    // Uses world euler angles, not local ones, so a rotated parent hierarchy
                    // affects the result.
                    var rotationY = modelParent.eulerAngles;
                    rotationY.y += value * (Time.deltaTime * rotateSpeedVertical);
                    modelParent.eulerAngles = rotationY;
                    break;
            }
        }

        public void Destroy()
        {
            // Destroys the whole preview object; OnDestroy then releases the render texture.
            Destroy(gameObject);
        }

        private void Awake()
        {
            defaultRotateY = lookAtCamera.Rotation.y;
        }

        private void OnDestroy()
        {
            if (renderTexture != null)
            {
                // The camera is detached before the texture is released, so it never renders into
                // a released target.
                lookAtCamera.Camera.targetTexture = null;
                renderTexture.Release();
                renderTexture = null;
            }
        }
    }
}
