/*
 * Keeps a greyscale effect in this object's Volume profile matched to two serialized fields. It
 * reads them from the effect once and then writes them on every Update.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class GreyscaleController : VolumeController
    {
        [SerializeField] private bool greyscaleActive = false;
        [SerializeField, Range(0, 1)] private float greyscaleStrength;
        GreyscaleSettings volumeComponent;
        void Update()
        {
            // The lookup also runs again if the cached effect is destroyed, because Unity's null
            // comparison then treats it as null.
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<GreyscaleSettings>(forceAdd: true);

                if (volumeComponent != null)
                {
                    greyscaleActive = volumeComponent.active;
                    greyscaleStrength = volumeComponent.strength.value;
                }
            }

            if (volumeComponent != null)
            {
                volumeComponent.active = greyscaleActive;
                volumeComponent.strength.value = greyscaleStrength;
            }
        }
    }
}
