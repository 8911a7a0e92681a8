/*
 * Drives a frost effect in this object's Volume profile from three serialized fields. It loads the
 * fields from the effect once and then writes them back on every Update, in edit mode too.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class FrostVolumeController : VolumeController
    {
        [SerializeField] private bool frostActive = false;
        [SerializeField, Range(0, 1)] private float frostVignette;
        [SerializeField, Range(0, 1)] private float frostTransparency;
        FrostSettings volumeComponent;

        void Update()
        {
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<FrostSettings>(forceAdd: true);

                if (volumeComponent != null)
                {
                    frostActive = volumeComponent.active;
                    // Vignette and Transparency are read and written as plain members of the
                    // settings object, without a parameter's value property.
                    frostVignette = volumeComponent.Vignette;
                    frostTransparency = volumeComponent.Transparency;

                }
            }

            if (volumeComponent != null)
            {
                volumeComponent.active = frostActive;
                volumeComponent.Vignette = frostVignette;
                volumeComponent.Transparency = frostTransparency;
            }                
        }
    }
}
