/*
 * Picks the footstep sound by surface. While the detector reports staying in a HotSpring-tagged
 * trigger, the hot spring sound is used; otherwise the inherited default is used.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Gardador.SBW
{
    public class PlayerEnvironmentSoundUnit : SoundEffectUnit
    {
        [SerializeField]
        private TagObjectDetector tagObjectDetector;

        [SerializeField, SoundGroup]
        private string hotSpringFootStepSE = "";

        private TagObjectDetector.IDetection hotSpringDetection;

        public override string GetSound()
        {
            // The detection is null until Start registers it, so the default sound is returned
            // before then.
            if (hotSpringDetection != null && hotSpringDetection.IsOnStayTrigger.Value)
            {
                return hotSpringFootStepSE;
            }

            return defaultSE;
        }

        private void Start()
        {
            hotSpringDetection = tagObjectDetector.AddDetection("HotSpring");
        }
    }
}
