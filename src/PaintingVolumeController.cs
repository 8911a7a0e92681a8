/*
 * Ties a painting effect's active flag and kernel size, in this object's Volume profile, to
 * serialized fields that are read once and then written on every Update.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class PaintingVolumeController : VolumeController
    {
        [SerializeField] private bool paintingActive = false;
        /// <summary>
        /// Starts at 1 but takes the profile's stored kernel size on the first successful lookup.
        /// The slider limits only edits made in the inspector.
        /// </summary>
        [SerializeField, Range(1, 51)] private int paintingKernelSize = 1;
        PaintingSettings volumeComponent;

        void Update()
        {
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<PaintingSettings>(forceAdd: true);

                if (volumeComponent != null)
                {
                    paintingActive = volumeComponent.active;
                    paintingKernelSize = volumeComponent.kernelSize.value;
                }
            }

            if (volumeComponent != null)
            {
                volumeComponent.active = paintingActive;
                volumeComponent.kernelSize.value = paintingKernelSize;
            }
        }
    }
}
