/*
 * Mirrors URP's vignette override in this object's Volume profile into serialized fields. The
 * override is fetched or added on the first successful lookup, and its values are read in once.
 * Every later Update writes the fields back.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class VignetteVolumeController : VolumeController
    {
        [SerializeField] private bool vignetteActive = false;
        [SerializeField] private Color vignetteColor;
        /// <summary>
        /// Given in screen coordinates from 0 to 1. The field starts at zero, but the read-back
        /// replaces it with the profile's centre, for example 0.5, 0.5 for a newly added override.
        /// </summary>
        [SerializeField] private Vector2 vignetteCenter;
        [SerializeField, Range(0, 1)] private float vignetteIntensity;
        /// <summary>
        /// The lower bound of 0.01 keeps the slider from reaching zero.
        /// </summary>
        [SerializeField, Range(0.01f, 1)] private float vignetteSmoothness;
        [SerializeField] private bool vignetteRounded;
        Vignette volumeComponent;

        void Update()
        {
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<Vignette>(forceAdd: true);

                if (volumeComponent != null)
                {
                    vignetteActive = volumeComponent.active;
                    vignetteColor = volumeComponent.color.value;
                    vignetteCenter = volumeComponent.center.value;
                    vignetteIntensity = volumeComponent.intensity.value;
                    vignetteSmoothness = volumeComponent.smoothness.value;
                    vignetteRounded = volumeComponent.rounded.value;
                }
            }


            if (volumeComponent != null)
            {
                volumeComponent.active = vignetteActive;
                volumeComponent.color.value = vignetteColor;
                volumeComponent.center.value = vignetteCenter;
                volumeComponent.intensity.value = vignetteIntensity;
                volumeComponent.smoothness.value = vignetteSmoothness;
                volumeComponent.rounded.value = vignetteRounded;
            }

        }
    }
}
