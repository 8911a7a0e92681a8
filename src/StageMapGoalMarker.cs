/*
 * Goal marker on the stage map that colors its point and icon by locked state, turns a frame
 * highlight on or off, and plays or stops a set of particle effects. Awake gathers those effects
 * once, and PlayEffect and StopEffect act only on what it gathered.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class StageMapGoalMarker : MonoBehaviour,IStageMapGoalMarker
    {
        /// <summary>
        /// Filled in Awake rather than serialized.
        /// </summary>
        private List<ParticleSystem> particleSystems = new List<ParticleSystem>();

        [SerializeField]
        private Image frameImage = default;
        [SerializeField]
        private Image pointImage = default;
        [SerializeField]
        private Image iconImage = default;
        [SerializeField]
        private Color lockedPointColor = default;
        [SerializeField]
        private Color unlockedPointColor = default;
        [SerializeField]
        private Color lockedIconColor = default;
        [SerializeField]
        private Color unlockedIconColor = default;
        [SerializeField]
        private GameObject effectRoot = default;

        /// <summary>
        /// Only Locked and Unlocked are mapped. Any other value, such as StayPlayer, throws before
        /// either color changes, because the point color is looked up first.
        /// </summary>
        public void SetColorType(StageMapPortalColorType colorType)
        {
            pointImage.color = GetPointColor(colorType);
            iconImage.color = GetIconColor(colorType);
        }

        /// <summary>
        /// Iterates the list that Awake filled, so a call before Awake, or with no effect children,
        /// does nothing.
        /// </summary>
        public void PlayEffect()
        {
            foreach (var particle in particleSystems)
            {
                particle.Play();
            }
        }

        public void StopEffect()
        {
            foreach (var particle in particleSystems)
            {
                particle.Stop();
            }
        }

        public void SetEnableFrame(bool isEnebled)
        {
            frameImage.enabled = isEnebled;
        }


        private Color GetPointColor(StageMapPortalColorType colorType)
        {
            return colorType switch
            {
                StageMapPortalColorType.Locked => lockedPointColor,
                StageMapPortalColorType.Unlocked => unlockedPointColor,
                _ => throw new System.ArgumentOutOfRangeException(nameof(colorType), $"Not expected direction value: {colorType}"),
            };
        }

        private Color GetIconColor(StageMapPortalColorType colorType)
        {
            return colorType switch
            {
                StageMapPortalColorType.Locked => lockedIconColor,
                StageMapPortalColorType.Unlocked => unlockedIconColor,
                _ => throw new System.ArgumentOutOfRangeException(nameof(colorType), $"Not expected direction value: {colorType}"),
            };
        }

        /// <summary>
        /// Starts with the frame hidden and every gathered effect stopped. Only direct children of
        /// effectRoot are visited, and each is expected to carry a ParticleSystem.
        /// </summary>
        private void Awake()
        {
            frameImage.enabled = false;

            foreach (Transform effect in effectRoot.transform)
            {
                ParticleSystem particleSystem =  effect.GetComponent<ParticleSystem>();
                particleSystem.Stop();
                particleSystems.Add(particleSystem);
            }
        }
    }
}
