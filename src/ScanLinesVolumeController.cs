/*
 * Syncs a scanlines effect in this object's Volume profile with four serialized fields. Once the
 * effect is found or added, its values are copied into the fields a single time. After that, each
 * Update copies the fields onto the effect, in edit mode too.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class ScanlinesVolumeController : VolumeController
    {
        [SerializeField] private bool scanlineActive = false;
        [SerializeField, Range(0, 1)] private float scanlinesStrength;
        [SerializeField, Range(1, 64)] private int scanlinesSize = 8;
        /// <summary>
        /// The default of 0 is replaced by the profile's stored speed once the effect is found.
        /// </summary>
        [SerializeField, Range(0, 10)] private float scanlinesScrollSpeed = 0f;
        ScanlinesSettings volumeComponent;

        void Update()
        {
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<ScanlinesSettings>(forceAdd: true);

                if (volumeComponent != null)
                {
                    scanlineActive = volumeComponent.active;
                    scanlinesStrength = volumeComponent.strength.value;
                    scanlinesSize = volumeComponent.size.value;
                    scanlinesScrollSpeed = volumeComponent.scrollSpeed.value;
                }
            }

            // Strength, size and scroll speed all go out every frame, so an animated or edited
            // field takes effect on the next Update.
            if (volumeComponent != null)
            {
                volumeComponent.active = scanlineActive;
                volumeComponent.strength.value = scanlinesStrength;
                volumeComponent.size.value = scanlinesSize;
                volumeComponent.scrollSpeed.value = scanlinesScrollSpeed;
            }
        }
    }
}
