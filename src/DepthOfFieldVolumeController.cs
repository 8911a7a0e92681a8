/*
 * Mirrors URP's depth of field override in this object's Volume profile into serialized fields and
 * back. On the first Update that finds a Volume, the override is fetched, or added if it is
 * missing, and its values are copied into the fields. From then on every Update writes all the
 * fields onto it, so editing or animating the fields changes the effect. An Animator is required,
 * and an Animator can key serialized fields, so animation clips can drive these values.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class DepthOfFieldVolumeController : VolumeController
    {
        [SerializeField] private bool depthOfFieldActive = false;
        /// <summary>
        /// The mode is Off, Gaussian or Bokeh. Gaussian uses the four fields below and Bokeh uses
        /// the camera fields, but both groups are written every frame whatever the mode.
        /// </summary>
        [SerializeField] private DepthOfFieldMode depthOfFieldMode;

        [SerializeField] private float depthOfFieldGaussianStart;
        [SerializeField] private float depthOfFieldGaussianEnd;
        [SerializeField, Range(0.5f, 1.5f)] private float depthOfFieldGaussianMaxRadius;
        [SerializeField] private bool depthOfFieldHighQualitySampling;

        // Camera
        [SerializeField] private float depthOfFieldFocusDistance;
        /// <summary>
        /// These ranges bound only the inspector sliders. Values read back from the profile are
        /// copied as they are.
        /// </summary>
        [SerializeField, Range(1, 32)] private float depthOfFieldAperture;
        [SerializeField, Range(1, 300)] private float depthOfFieldFocalLength;
        [SerializeField, Range(3, 9)] private int depthOfFieldBladeCount;
        [SerializeField, Range(0, 1)] private float depthOfFieldBladeCurvature;
        [SerializeField, Range(-180, 180)] private float depthOfFieldBladeRotation;

        /// <summary>
        /// The cached override stays null until a Volume is found, so Update repeats the lookup
        /// each frame while there is none.
        /// </summary>
        DepthOfField volumeComponent;


        void Update()
        {
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<DepthOfField>(forceAdd: true);

                // Values are read back only right after the lookup, so the profile's stored
                // settings replace the field defaults before the first write.
                if (volumeComponent != null)
                {
                    depthOfFieldActive = volumeComponent.active;
                    depthOfFieldMode = volumeComponent.mode.value;

                    depthOfFieldGaussianStart = volumeComponent.gaussianStart.value;
                    depthOfFieldGaussianEnd = volumeComponent.gaussianEnd.value;
                    depthOfFieldGaussianMaxRadius = volumeComponent.gaussianMaxRadius.value;
                    depthOfFieldHighQualitySampling = volumeComponent.highQualitySampling.value; ;

                    // Camera
                    depthOfFieldFocusDistance = volumeComponent.focusDistance.value;
                    depthOfFieldAperture = volumeComponent.aperture.value;
                    depthOfFieldFocalLength = volumeComponent.focalLength.value;
                    depthOfFieldBladeCount = volumeComponent.bladeCount.value;    
                    depthOfFieldBladeCurvature = volumeComponent.bladeCurvature.value;    
                    depthOfFieldBladeRotation = volumeComponent.bladeRotation.value;
                }
            }

            if (volumeComponent != null)
            {
                volumeComponent.active = depthOfFieldActive;
                volumeComponent.mode.value = depthOfFieldMode;

                volumeComponent.gaussianStart.value = depthOfFieldGaussianStart;
                volumeComponent.gaussianEnd.value = depthOfFieldGaussianEnd;
                volumeComponent.gaussianMaxRadius.value = depthOfFieldGaussianMaxRadius;
                volumeComponent.highQualitySampling.value = depthOfFieldHighQualitySampling;

                // Camera
                volumeComponent.focusDistance.value = depthOfFieldFocusDistance;
                volumeComponent.aperture.value = depthOfFieldAperture;
                volumeComponent.focalLength.value = depthOfFieldFocalLength;
                volumeComponent.bladeCount.value = depthOfFieldBladeCount;
                volumeComponent.bladeCurvature.value = depthOfFieldBladeCurvature;
                volumeComponent.bladeRotation.value = depthOfFieldBladeRotation;
            }
        }
    }
}
