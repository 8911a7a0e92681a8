/*
 * Drives the URP Bloom volume component from ten serialized fields every frame, in edit mode too,
 * with the same pattern as the barrel distortion controller. The first frame that finds the Bloom
 * component copies its active flag and nine parameter values into the fields. Every frame after
 * that, including the one that found it, writes the fields back. The Animator that
 * RequireComponent adds can therefore animate bloom through these fields.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class BloomVolumeController : VolumeController 
    {
        [SerializeField]
        bool bloomActive;

        /// <summary>
        /// Range here and on the other fields only limits the inspector slider, so a value read
        /// from the component or set by animation is not clamped.
        /// </summary>
        [SerializeField, Range(0f, 0.9f)]
        float bloomThreshold;

        [SerializeField]
        float bloomIntensity;

        [SerializeField, Range(0f, 1f)]
        float bloomScatter;

        [SerializeField, Range(0f, 65472f)]
        float bloomClamp;

        [SerializeField]
        Color bloomTint;

        [SerializeField]
        bool bloomHighQualityFiltering;

        [SerializeField, Range(0, 16)]
        int bloomSkipIterations;

        [SerializeField]
        Texture bloomDirtTexture;

        [SerializeField]
        float bloomDirtIntensity;

        private UnityEngine.Rendering.Universal.Bloom volumeComponent = null;

        private void Update()
        {
            if(volumeComponent == null){
                volumeComponent = GetVolumeComponent<UnityEngine.Rendering.Universal.Bloom>(true);

                // The seed copy runs only on the frame the component is first found, so edits made
                // to the component after that are overwritten by the fields.
                if(volumeComponent != null){
                    bloomActive              = volumeComponent.active;
                    bloomThreshold           = volumeComponent.threshold.value;
                    bloomIntensity           = volumeComponent.intensity.value;
                    bloomScatter             = volumeComponent.scatter.value;
                    bloomClamp               = volumeComponent.clamp.value;
                    bloomTint                = volumeComponent.tint.value;
                    bloomHighQualityFiltering = volumeComponent.highQualityFiltering.value;
                    bloomSkipIterations      = volumeComponent.skipIterations.value;
                    bloomDirtTexture         = volumeComponent.dirtTexture.value;
                    bloomDirtIntensity       = volumeComponent.dirtIntensity.value;
                }
            }

            // Every parameter is assigned each frame even when unchanged, and dirtTexture may be
            // assigned null.
            if(volumeComponent != null){
                volumeComponent.active                = bloomActive;
                volumeComponent.threshold.value       = bloomThreshold;
                volumeComponent.intensity.value       = bloomIntensity;
                volumeComponent.scatter.value         = bloomScatter;
                volumeComponent.clamp.value           = bloomClamp;
                volumeComponent.tint.value            = bloomTint;
                volumeComponent.highQualityFiltering.value = bloomHighQualityFiltering;
                volumeComponent.skipIterations.value  = bloomSkipIterations;
                volumeComponent.dirtTexture.value     = bloomDirtTexture;
                volumeComponent.dirtIntensity.value   = bloomDirtIntensity;
            }
        }
    }
}
