/*
 * Keeps the serialized fields and a WaterPaintingSetting volume component in step, in edit mode as
 * well as play mode. Until the component is found, each Update looks it up again. The first
 * successful lookup copies its values into the fields, so they start from the volume instead of
 * their defaults. After that, every Update writes all fields onto the component.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class WaterPaintingController : VolumeController
    {
        [SerializeField] private bool waterPaintingActive;
        [SerializeField] private bool waterPaintingEnabled;

        /// <summary>
        /// Range attributes limit the inspector sliders only; values copied from the component are
        /// not clamped.
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        private float waterPaintingOpacity = 1f;

        [SerializeField] private Color waterPaintingEdgeColor;

        [SerializeField, Range(0.01f, 4f)]
        private float waterPaintingEdgeContrast = 1.2f;

        [SerializeField] private Color waterPaintingFillColor;

        [SerializeField, Range(0f, 2f)] 
        private float waterPaintingBlurWidth = 1f;

        [SerializeField, Range(0f, 1f)]
        private float waterPaintingBlurFrequency = 0.5f;

        [SerializeField, Range(0f, 0.3f)] 
        private float waterPaintingHueShift = 0.1f;

        [SerializeField, Range(0.1f, 5f)] private float waterPaintingInterval = 1f;

        [SerializeField, Range(4f, 32f)] private int waterPaintingIteration = 20;

        [SerializeField, Range(0f, 1f)] 
        private float waterPaintingOverlayOpacity = 0.1f;

        private WaterPaintingSetting volumeComponent;

        private void Update()
        {
            if (volumeComponent == null)
            {
                // Stays null while no component is found, so the lookup repeats on the next
                // Update.
                volumeComponent = GetVolumeComponent<WaterPaintingSetting>(true);

                if (volumeComponent != null)
                {
                    // Copying in happens only on a successful lookup; later changes made to the
                    // component elsewhere are overwritten on the next Update.
                    waterPaintingActive = volumeComponent.active;
                    waterPaintingEnabled = volumeComponent.Enabled;
                    waterPaintingOpacity = volumeComponent.Opacity;
                    waterPaintingEdgeColor = volumeComponent.EdgeColor;
                    waterPaintingEdgeContrast = volumeComponent.EdgeContrast;
                    waterPaintingFillColor = volumeComponent.FillColor;
                    waterPaintingBlurWidth = volumeComponent.BlurWidth;
                    waterPaintingBlurFrequency = volumeComponent.BlurFrequency;
                    waterPaintingHueShift = volumeComponent.HueShift;
                    waterPaintingInterval = volumeComponent.Interval;
                    waterPaintingIteration = volumeComponent.Iteration;
                    waterPaintingOverlayOpacity = volumeComponent.OverlayOpacity;
                }
            }

            if (volumeComponent != null)
            {
                // Every field is written on each Update, even when it has not changed.
                volumeComponent.active = waterPaintingActive;
                volumeComponent.Enabled = waterPaintingEnabled;
                volumeComponent.Opacity = waterPaintingOpacity;
                volumeComponent.EdgeColor = waterPaintingEdgeColor;
                volumeComponent.EdgeContrast = waterPaintingEdgeContrast;
                volumeComponent.FillColor = waterPaintingFillColor;
                volumeComponent.BlurWidth = waterPaintingBlurWidth;
                volumeComponent.BlurFrequency = waterPaintingBlurFrequency;
                volumeComponent.HueShift = waterPaintingHueShift;
                volumeComponent.Interval = waterPaintingInterval;
                volumeComponent.Iteration = waterPaintingIteration;
                volumeComponent.OverlayOpacity = waterPaintingOverlayOpacity;
            }
        }
    }
}
