// Stand-in for URP: the post-processing volume components, camera data (camera stack), decal projectors and render-pass types hold what is set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    public enum DepthOfFieldMode
    {
        Off,
        Gaussian,
        Bokeh
    }

    public enum TonemappingMode
    {
        None,
        Neutral,
        ACES
    }

    public enum FilmGrainLookup
    {
        Thin1,
        Thin2,
        Medium1,
        Medium2,
        Medium3,
        Medium4,
        Medium5,
        Medium6,
        Large01,
        Large02,
        Custom
    }

    public enum CameraRenderType
    {
        Base,
        Overlay
    }

    public enum RenderPassEvent
    {
        BeforeRendering,
        BeforeRenderingShadows,
        AfterRenderingShadows,
        BeforeRenderingPrePasses,
        AfterRenderingPrePasses,
        BeforeRenderingOpaques,
        AfterRenderingOpaques,
        BeforeRenderingSkybox,
        AfterRenderingSkybox,
        BeforeRenderingTransparents,
        AfterRenderingTransparents,
        BeforeRenderingPostProcessing,
        AfterRenderingPostProcessing,
        AfterRendering
    }

    public struct RenderingData
    {
    }

    public sealed class DepthOfFieldModeParameter : VolumeParameter<DepthOfFieldMode>
    {
        public DepthOfFieldModeParameter(DepthOfFieldMode value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public sealed class TonemappingModeParameter : VolumeParameter<TonemappingMode>
    {
        public TonemappingModeParameter(TonemappingMode value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public sealed class FilmGrainLookupParameter : VolumeParameter<FilmGrainLookup>
    {
        public FilmGrainLookupParameter(FilmGrainLookup value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public sealed class Bloom : VolumeComponent
    {
        /// <summary>
        /// Starting values here are each range's lower end, whereas URP starts threshold at 0.9,
        /// scatter at 0.7, clamp at 65472 and skipIterations at 1.
        /// </summary>
        public MinFloatParameter threshold = new MinFloatParameter(0f, 0f);
        public MinFloatParameter intensity = new MinFloatParameter(0f, 0f);
        public ClampedFloatParameter scatter = new ClampedFloatParameter(0f, 0f, 1f);
        public MinFloatParameter clamp = new MinFloatParameter(0f, 0f);
        public ColorParameter tint = new ColorParameter(Color.white);
        public BoolParameter highQualityFiltering = new BoolParameter(false);
        public ClampedIntParameter skipIterations = new ClampedIntParameter(0, 0, 16);
        public TextureParameter dirtTexture = new TextureParameter(null);
        public MinFloatParameter dirtIntensity = new MinFloatParameter(0f, 0f);
    }

    public sealed class DepthOfField : VolumeComponent
    {
        public DepthOfFieldModeParameter mode = new DepthOfFieldModeParameter(DepthOfFieldMode.Off);
        public MinFloatParameter gaussianStart = new MinFloatParameter(0f, 0f);
        public MinFloatParameter gaussianEnd = new MinFloatParameter(0f, 0f);
        public ClampedFloatParameter gaussianMaxRadius = new ClampedFloatParameter(0.5f, 0.5f, 1.5f);
        public BoolParameter highQualitySampling = new BoolParameter(false);
        /// <summary>
        /// These also start at their lower bounds, whereas URP starts focusDistance at 10, aperture
        /// at 5.6, focalLength at 50 and bladeCount at 5.
        /// </summary>
        public MinFloatParameter focusDistance = new MinFloatParameter(0f, 0f);
        public ClampedFloatParameter aperture = new ClampedFloatParameter(1f, 1f, 32f);
        public ClampedFloatParameter focalLength = new ClampedFloatParameter(1f, 1f, 300f);
        public ClampedIntParameter bladeCount = new ClampedIntParameter(3, 3, 9);
        public ClampedFloatParameter bladeCurvature = new ClampedFloatParameter(0f, 0f, 1f);
        public ClampedFloatParameter bladeRotation = new ClampedFloatParameter(0f, -180f, 180f);
    }

    public sealed class FilmGrain : VolumeComponent
    {
        public FilmGrainLookupParameter type = new FilmGrainLookupParameter(FilmGrainLookup.Thin1);
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public ClampedFloatParameter response = new ClampedFloatParameter(0f, 0f, 1f);
        public TextureParameter texture = new TextureParameter(null);
    }

    public sealed class Tonemapping : VolumeComponent
    {
        public TonemappingModeParameter mode = new TonemappingModeParameter(TonemappingMode.None);
    }

    public sealed class Vignette : VolumeComponent
    {
        public ColorParameter color = new ColorParameter(Color.black);
        public Vector2Parameter center = new Vector2Parameter(new Vector2(0.5f, 0.5f));
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public ClampedFloatParameter smoothness = new ClampedFloatParameter(0.01f, 0.01f, 1f);
        public BoolParameter rounded = new BoolParameter(false);
    }

    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        /// <summary>
        /// The list is returned whatever renderType holds, whereas URP logs a warning and returns
        /// null when the camera is not a Base camera.
        /// </summary>
        public List<Camera> cameraStack { get; } = new List<Camera>();
        public CameraRenderType renderType { get; set; }
        public bool renderPostProcessing { get; set; }
    }

    public static class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            GameObject gameObject = camera.gameObject;
            UniversalAdditionalCameraData data = gameObject.GetComponent<UniversalAdditionalCameraData>();
            return data != null ? data : gameObject.AddComponent<UniversalAdditionalCameraData>();
        }
    }

    public class DecalProjector : MonoBehaviour
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 pivot { get; set; }
        /// <summary>
        /// Stored as given, whereas URP clamps fadeFactor to the 0 to 1 range.
        /// </summary>
        public float fadeFactor { get; set; } = 1f;
        public Material material { get; set; }
    }
}
