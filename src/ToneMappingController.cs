/*
 * Links URP's tonemapping override in this object's Volume profile to an active flag and a mode
 * field. Both are read from the override once and then written on every Update.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class ToneMappingController : VolumeController
    {
        [SerializeField] private bool toneMappingActive = false;
        /// <summary>
        /// URP picks the tonemapping curve from this mode, such as Neutral or ACES, and None
        /// applies no curve.
        /// </summary>
        [SerializeField] private TonemappingMode toneMappingMode;
        Tonemapping volumeComponent;


        void Update()
        {
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<Tonemapping>(forceAdd: true);

                if (volumeComponent != null)
                {
                    toneMappingActive = volumeComponent.active;
                    toneMappingMode = volumeComponent.mode.value;
                }
            }

            if (volumeComponent != null)
            {
                volumeComponent.active = toneMappingActive;
                volumeComponent.mode.value = toneMappingMode;
            }
        }
    }
}
