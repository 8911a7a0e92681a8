/*
 * Keeps a BarrelDistortionSettings volume component in step with this object's serialized fields
 * every frame, in edit mode as well as play mode because of ExecuteAlways. The Animator that
 * RequireComponent adds can animate those fields. On the first frame the component is found, its
 * current values are copied into the fields. Because of that first copy, the first write-back
 * leaves the component unchanged. From then on, values flow only from the fields into the
 * component.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class BarrelDistortionVolumeController : VolumeController 
    {
        [SerializeField]
        bool barrelDistortionActive = false;

        [SerializeField, Range(0.0f, 1.0f)]
        float barrelDistortionStrength = 0f;

        [SerializeField]
        Color barrelDistortionBackgroundColor;

        private BarrelDistortionSettings volumeComponent = null;

        private void Update()
        {
            // The lookup is retried every frame until it returns a component, and the cached
            // reference is kept after that.
            if(volumeComponent == null){
                volumeComponent = GetVolumeComponent<BarrelDistortionSettings>(true);

                if(volumeComponent != null){
                    barrelDistortionActive          = volumeComponent.active;
                    barrelDistortionStrength        = volumeComponent.strength.value;
                    barrelDistortionBackgroundColor = volumeComponent.backgroundColor.value;
                }
            }

            if(volumeComponent != null){
                volumeComponent.active              = barrelDistortionActive;
                volumeComponent.strength.value      = barrelDistortionStrength;
                volumeComponent.backgroundColor.value = barrelDistortionBackgroundColor;
            }
        }
    }
}
