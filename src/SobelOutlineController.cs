/*
 * Keeps a Sobel outline effect in this object's Volume profile in line with serialized fields. The
 * first Update that finds a Volume fetches or adds the effect and reads its settings into the
 * fields. Every Update then writes the fields back, in edit mode as well as play mode.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class SobelOutlineController : VolumeController
    {
        [SerializeField] private bool sobelOutlineActive = false;
        /// <summary>
        /// Written to the effect's enabled parameter. This is independent of sobelOutlineActive,
        /// which sets the component's own active flag.
        /// </summary>
        [SerializeField] private bool sobelOutlineEnabled = false;
        [SerializeField, Range(0, 1)] private float sobelOutlineThreshold = 0.5f;
        /// <summary>
        /// White outline on a black background are only starting values, replaced by the profile's
        /// colours after the first lookup.
        /// </summary>
        [SerializeField] private Color sobelOutlineOutlineColor = Color.white;
        [SerializeField] private Color sobelOutlineBackgroundColor = Color.black;
        SobelOutlineSettings volumeComponent;

        void Update()
        {
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<SobelOutlineSettings>(forceAdd: true);

                if (volumeComponent != null)
                {
                    sobelOutlineActive = volumeComponent.active;
                    sobelOutlineEnabled = volumeComponent.enabled.value;
                    sobelOutlineThreshold = volumeComponent.threshold.value;
                    sobelOutlineOutlineColor = volumeComponent.outlineColor.value;
                    sobelOutlineBackgroundColor = volumeComponent.backgroundColor.value;
                }
            }

            if (volumeComponent != null)
            {
                volumeComponent.active = sobelOutlineActive;
                volumeComponent.enabled.value = sobelOutlineEnabled;
                volumeComponent.threshold.value = sobelOutlineThreshold;
                volumeComponent.outlineColor.value = sobelOutlineOutlineColor;
                volumeComponent.backgroundColor.value = sobelOutlineBackgroundColor;
            }
        }
    }
}
