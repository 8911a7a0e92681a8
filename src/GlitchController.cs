/*
 * Binds a glitch effect in this object's Volume profile to serialized fields. The first Update
 * that finds a Volume fetches or adds the effect and copies its values in. Every Update then
 * copies the fields out, in edit and play mode.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class GlitchController : VolumeController
    {
        [SerializeField] private bool glitchActive = false;
        /// <summary>
        /// This is separate from glitchActive. It goes to the effect's own enabled parameter, while
        /// glitchActive sets the component's active flag.
        /// </summary>
        [SerializeField] private bool glitchEnabled = false;
        [SerializeField] private Texture glitchOffsetTexture;
        [SerializeField, Range(0, 5)] private float glitchOffsetStrength = 0.1f;
        [SerializeField, Range(0, 25)] private float glitchVerticalTiling = 5.1f;

        GlitchSettings volumeComponent;


        void Update()
        {
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<GlitchSettings>(forceAdd: true);

                if (volumeComponent != null)
                {
                    glitchActive = volumeComponent.active;
                    glitchEnabled = volumeComponent.enabled.value;
                    // The texture reference is copied as it is, and a null field writes null back
                    // every frame.
                    glitchOffsetTexture = volumeComponent.offsetTexture.value;
                    glitchOffsetStrength = volumeComponent.offsetStrength.value;
                    glitchVerticalTiling = volumeComponent.verticalTiling.value;
                }
            }

            if (volumeComponent != null)
            {
                volumeComponent.active = glitchActive;
                volumeComponent.enabled.value = glitchEnabled;
                volumeComponent.offsetTexture.value = glitchOffsetTexture;
                volumeComponent.offsetStrength.value = glitchOffsetStrength;
                volumeComponent.verticalTiling.value = glitchVerticalTiling;
            }
        }
    }
}
