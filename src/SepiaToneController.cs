/*
 * Drives a sepia tone effect in this object's Volume profile from a strength field and a colour
 * field. It loads them from the effect once and writes them back on every Update.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class SepiaToneController : VolumeController
    {
        [SerializeField] private bool sepiaToneActive = false;
        [SerializeField, Range(0, 1)] private float sepiaToneStrength;
        /// <summary>
        /// No starting colour is set, so this holds the default Color value until the effect's
        /// stored colour is read in.
        /// </summary>
        [SerializeField] private Color sepiaToneColor;
        SepiaToneSettings volumeComponent;

        void Update()
        {
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<SepiaToneSettings>(forceAdd: true);

                if (volumeComponent != null)
                {
                    sepiaToneActive = volumeComponent.active;
                    sepiaToneStrength = volumeComponent.strength.value;
                    sepiaToneColor = volumeComponent.color.value;
                }
            }

            if (volumeComponent != null)
            {
                volumeComponent.active = sepiaToneActive;
                volumeComponent.strength.value = sepiaToneStrength;
                volumeComponent.color.value = sepiaToneColor;
            }
        }
    }
}
