// Stand-in for Unity's Camera, Canvas, CanvasGroup, Screen and their helpers: settings are held, and camera projections are computed from the transform with a plain perspective or orthographic model; nothing renders.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public class Camera : Behaviour
    {
        private float? aspectOverride;

        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera, but this getter does not check
        /// whether the camera is enabled.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera current => null;
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>();
        public static int allCamerasCount => allCameras.Length;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public bool forceIntoRenderTexture { get; set; }
        public bool usePhysicalProperties { get; set; }
        /// <summary>
        /// For a physical camera, Unity derives fieldOfView from focalLength and sensorSize. Here
        /// fieldOfView stays independent of them, and the projection uses only fieldOfView.
        /// </summary>
        public float focalLength { get; set; } = 50f;
        public Vector2 sensorSize { get; set; } = new Vector2(36f, 24f);
        public Vector2 lensShift { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int targetDisplay { get; set; }
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;

        public int pixelWidth => Math.Max(1, (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width));
        public int pixelHeight => Math.Max(1, (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height));
        public Rect pixelRect => new Rect(rect.x * pixelWidth / Math.Max(rect.width, 1E-06f), rect.y * pixelHeight / Math.Max(rect.height, 1E-06f), pixelWidth, pixelHeight);

        public float aspect
        {
            get => aspectOverride ?? (float)pixelWidth / pixelHeight;
            set => aspectOverride = value;
        }

        public void ResetAspect() => aspectOverride = null;

        // View space looks down -Z, as in Unity; the transform's scale is ignored.
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;

        /// <summary>
        /// This is read-only here, and so is worldToCameraMatrix. Unity lets a script set both
        /// matrices.
        /// </summary>
        public Matrix4x4 projectionMatrix => orthographic
            ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
            : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w == 0f ? 1E-06f : clip.w;
            return new Vector3(clip.x / w * 0.5f + 0.5f, clip.y / w * 0.5f + 0.5f, -view.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float x = position.x * 2f - 1f;
            float y = position.y * 2f - 1f;
            float halfHeight = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            Vector3 view = new Vector3(x * halfHeight * aspect, y * halfHeight, -position.z);
            return cameraToWorldMatrix.MultiplyPoint3x4(view);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        /// <summary>
        /// This renders nothing, whereas Unity renders the camera into its target.
        /// </summary>
        public void Render()
        {
        }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public int targetDisplay { get; set; }
        public bool pixelPerfect { get; set; }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform current = transform.parent; current != null; current = current.parent)
                {
                    Canvas canvas = current.GetComponent<Canvas>();
                    if (canvas != null)
                    {
                        root = canvas;
                    }
                }
                return root;
            }
        }

        /// <summary>
        /// This does nothing here. In Unity it runs the pending canvas layout and graphic rebuilds.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        private float alphaValue = 1f;
        private Color colorValue = Color.white;

        public bool cull { get; set; }
        public bool cullTransparentMesh { get; set; }
        public void SetAlpha(float alpha) => alphaValue = alpha;
        public float GetAlpha() => alphaValue;
        public void SetColor(Color color) => colorValue = color;
        public Color GetColor() => colorValue;
        public void Clear()
        {
        }
    }

    [Serializable]
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0;
        public Vector4 uv1;
        public Vector4 uv2;
        public Vector4 uv3;

        public static UIVertex simpleVert => new UIVertex
        {
            position = Vector3.zero,
            normal = Vector3.back,
            tangent = new Vector4(1f, 0f, 0f, -1f),
            color = Color.white,
            uv0 = Vector4.zero,
            uv1 = Vector4.zero,
            uv2 = Vector4.zero,
            uv3 = Vector4.zero
        };
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);

        // The screen point is taken to the rectangle's plane (straight on without a camera, along the camera's ray with one).
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float denominator = Vector3.Dot(ray.direction, plane.normal);
            if (Math.Abs(denominator) < 1E-06f)
            {
                return false;
            }
            float enter = -plane.GetDistanceToPoint(ray.origin) / denominator;
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 worldPoint))
            {
                return false;
            }
            localPoint = rect.InverseTransformPoint(worldPoint);
            return true;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        private static readonly Resolution initial = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        private static Resolution current = initial;

        static Screen()
        {
            EngineLoop.Resetting += () =>
            {
                current = initial;
                fullScreenMode = FullScreenMode.FullScreenWindow;
            };
        }

        public static int width => current.width;
        public static int height => current.height;
        /// <summary>
        /// This is fixed at 96 here. Unity reports the device's value.
        /// </summary>
        public static float dpi => 96f;
        public static Resolution currentResolution => current;
        /// <summary>
        /// This lists only the current resolution, whereas Unity lists every resolution the display
        /// supports.
        /// </summary>
        public static Resolution[] resolutions => new[] { current };
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        /// <summary>
        /// This always covers the whole screen here. Unity can report a smaller area, for example
        /// on devices with notches.
        /// </summary>
        public static Rect safeArea => new Rect(0f, 0f, width, height);

        public static bool fullScreen
        {
            get => fullScreenMode != FullScreenMode.Windowed;
            set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }

        /// <summary>
        /// The new size applies at once here. Unity applies a resolution switch only after the
        /// current frame finishes.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            current = new Resolution { width = width, height = height, refreshRate = current.refreshRate };
            fullScreenMode = fullscreenMode;
        }

        public static void SetResolution(int width, int height, bool fullscreen) =>
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
    }

    public static class QualitySettings
    {
        static QualitySettings()
        {
            EngineLoop.Resetting += () =>
            {
                vSyncCount = 1;
                qualityLevel = 0;
            };
        }

        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int GetQualityLevel() => qualityLevel;
        /// <summary>
        /// This only stores the index. Unity also applies that level's settings, such as vSyncCount
        /// and antiAliasing.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => qualityLevel = index;
        private static int qualityLevel;
    }
}
