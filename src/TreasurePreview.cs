/*
 * Shows one treasure prefab through a camera with two preset layouts, default and zoom. Each
 * layout has its own look-at camera, lens shift and distance. The object deactivates itself in
 * Start. Initialize turns it on, sets both cameras to the start yaw and selects the default
 * layout. CreateModel swaps the instance and reactivates it, and Destroy removes the instance and
 * hides the object. Update applies the current layout every frame, and rotation is applied to both
 * cameras so switching layout keeps the same angle.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
    public class TreasurePreview : MonoBehaviour, ITreasurePreview
    {
        [SerializeField]
        private Camera previewCamera = default!;

        [SerializeField]
        private Transform modelParent = default!;

        [SerializeField]
        private LayoutSetting defaultLayoutSetting = default!;

        [SerializeField]
        private LayoutSetting zoomLayoutSetting = default!;

        [SerializeField, Header("初期角度Y")]
        private float startRotationY;

        [SerializeField, Header("回転速度")]
        private float rotationSpeed;

        private GameObject? previewPrefab;

        /// <summary>
        /// Null until ChangeLayout first runs; Update does nothing before then.
        /// </summary>
        private LayoutSetting? currentLayoutSetting;

        public enum LayoutMode
        {
            Default,
            Zoom
        }

        [Serializable]
        public class LayoutSetting
        {
            [SerializeField, Header("表示位置")]
            private Vector2 lensShift;

            [SerializeField, Header("カメラとの距離")]
            private float distance;

            [SerializeField]
            private LookAtCamera lookAtCamera = default!;

            public Vector2 LensShift => lensShift;

            public float Distance => distance;

            public LookAtCamera LookAtCamera => lookAtCamera;
        }

        public void Initialize()
        {
            gameObject.SetActive(true);

            defaultLayoutSetting.LookAtCamera.SetRotationY(startRotationY);
            zoomLayoutSetting.LookAtCamera.SetRotationY(startRotationY);

            ChangeLayout(LayoutMode.Default);
        }

        public void CreateModel(GameObject prefab)
        {
            DestroyPreviewPrefab();

            previewPrefab = Instantiate(prefab, modelParent);

            // Uses a fixed layer name; only descendants change layer, and the root keeps its own.
            var previewLayer = LayerMask.NameToLayer("ModelPreview");
            foreach (var child in EnumChildrenRecursive(previewPrefab.transform))
            {
                child.gameObject.layer = previewLayer;
            }

            // Reactivates the object in case Destroy hid it earlier.
            gameObject.SetActive(true);

            return;

            static IEnumerable<Transform> EnumChildrenRecursive(Transform parent) =>
                parent.GetComponentsInChildren<Transform>().Skip(1);
        }

        public void UpdateRotateY(float value)
        {
            // Both presets turn together, so a later layout switch shows the same angle.
            UpdateRotationY(defaultLayoutSetting);
            UpdateRotationY(zoomLayoutSetting);
            return;

            void UpdateRotationY(LayoutSetting setting)
            {
                var lookAtCamera = setting.LookAtCamera;
                // With value 1, deltaTime 0.02 and rotationSpeed 100, each camera gains 2 degrees
                // this frame.
                lookAtCamera.SetRotationY(lookAtCamera.Rotation.y + value * (Time.deltaTime * rotationSpeed));
            }
        }

        public void ChangeLayout(LayoutMode mode)
        {
            // Only the look-at camera of the active layout stays enabled.
            defaultLayoutSetting.LookAtCamera.enabled = mode == LayoutMode.Default;
            zoomLayoutSetting.LookAtCamera.enabled = mode == LayoutMode.Zoom;

            // Update reads this selection on every frame.
            currentLayoutSetting = mode == LayoutMode.Zoom ? zoomLayoutSetting : defaultLayoutSetting;
        }

        public void Destroy()
        {
            DestroyPreviewPrefab();
            gameObject.SetActive(false);
        }

        private void DestroyPreviewPrefab()
        {
            if (previewPrefab == null)
                return;

            Object.Destroy(previewPrefab);
            // Cleared so that a repeated call does nothing.
            previewPrefab = null;
        }

        private void Start()
        {
            // Hidden until Initialize or CreateModel turns it back on.
            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (currentLayoutSetting == null)
                return;

            // Reapplied every frame, so changes to a preset's values take effect without calling
            // ChangeLayout.
            previewCamera.lensShift = currentLayoutSetting.LensShift;
            currentLayoutSetting.LookAtCamera.SetDistance(currentLayoutSetting.Distance);
        }
    }
}
