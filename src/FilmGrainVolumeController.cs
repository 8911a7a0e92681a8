/*
 * Syncs URP's film grain override in this object's Volume profile with serialized fields, in edit
 * and play mode. The override is fetched or added on the first successful lookup and read into the
 * fields once. After that it is overwritten from the fields on every Update.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace Gardador.SBW
{
    [ExecuteAlways]
    [RequireComponent(typeof(Animator))]
    public class FilmGrainVolumeController : VolumeController
    {
        [SerializeField] private bool filmGrainActive = false;
        /// <summary>
        /// Selects a built-in grain pattern. URP uses the texture field below only when this is set
        /// to the custom lookup.
        /// </summary>
        [SerializeField] private FilmGrainLookup filmGrainType;
        [SerializeField, Range(0, 1)] private float filmGrainIntensity;
        [SerializeField, Range(0, 1)] private float filmGrainResponse;
        [SerializeField] private Texture filmGrainTexture;
        FilmGrain volumeComponent;

        void Update()
        {
            if (volumeComponent == null)
            {
                volumeComponent = GetVolumeComponent<FilmGrain>(forceAdd: true);

                if (volumeComponent != null)
                {
                    filmGrainActive = volumeComponent.active;
                    filmGrainType = volumeComponent.type.value;
                    filmGrainIntensity = volumeComponent.intensity.value;
                    filmGrainResponse = volumeComponent.response.value;
                    filmGrainTexture = volumeComponent.texture.value;
                }
            }

            if (volumeComponent != null)
            {
                // The texture is assigned every frame like the other values, so a null field
                // writes null onto the override.
                volumeComponent.active = filmGrainActive;
                volumeComponent.type.value = filmGrainType;
                volumeComponent.intensity.value = filmGrainIntensity;
                volumeComponent.response.value = filmGrainResponse;
                volumeComponent.texture.value = filmGrainTexture;
            }

        }
    }
}
