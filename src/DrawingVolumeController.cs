/*
 * Links a drawing effect in this object's Volume profile to six serialized fields, in edit mode
 * and play mode. The first Update that finds a Volume adds the effect if it is absent and loads
 * its values into the fields. Each later Update pushes the fields back onto the effect.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class DrawingVolumeController : VolumeController
    {
        [SerializeField] private bool paintingActive = false;
        /// <summary>
        /// These starting values are replaced by the profile's values once the lookup succeeds, so
        /// they matter only while no Volume is found.
        /// </summary>
        [SerializeField, Range(0, 5)] private float paintingAnimCycleTime = 0.75f;
        [SerializeField, Range(0, 1)] private float paintingStrength;
        [SerializeField, Range(0, 50)] private float paintingTiling = 25f;
        [SerializeField, Range(0, 5)] private float paintingSmudge = 1E-3f;
        [SerializeField, Range(0, 1.01f)] private float paintingDepthThreshold = 0.99f;
        DrawingSettings volumeComponent;

        void Update()
        {
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<DrawingSettings>(forceAdd: true);

                if (volumeComponent != null)
                {
                    paintingActive = volumeComponent.active;
                    paintingAnimCycleTime = volumeComponent.animCycleTime.value;
                    paintingStrength = volumeComponent.strength.value;
                    paintingTiling = volumeComponent.tiling.value;
                    paintingSmudge = volumeComponent.smudge.value;
                    paintingDepthThreshold = volumeComponent.depthThreshold.value;
                    
                }
            }

            // This also runs on the frame of the lookup, so it writes back the values that were
            // just read.
            if (volumeComponent != null)
            {
                volumeComponent.active = paintingActive;
                volumeComponent.animCycleTime.value = paintingAnimCycleTime;
                volumeComponent.strength.value = paintingStrength;
                volumeComponent.tiling.value = paintingTiling;
                volumeComponent.smudge.value = paintingSmudge;
                volumeComponent.depthThreshold.value = paintingDepthThreshold;
            }
        }
    }
}
