/*
 * Keeps a blur effect in this object's Volume profile matched to two inspector fields, in edit
 * mode as well as play mode.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class BlurVolumeController : VolumeController
    {
        [SerializeField] private bool blurActive = false;
        [SerializeField, Range(1, 101)] private int blurStrength = 1;
        BlurSettings volumeComponent;

        void Update()
        {
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<BlurSettings>(forceAdd: true);

                // The profile's values are copied once, before the first write, so the field
                // defaults do not overwrite settings already stored in the profile.
                if (volumeComponent != null)
                {
                    blurActive = volumeComponent.active;
                    blurStrength = volumeComponent.strength.value;
                }
            }

            if (volumeComponent != null)
            {
                volumeComponent.active = blurActive;
                volumeComponent.strength.value = blurStrength;
            }
        }
    }
}
