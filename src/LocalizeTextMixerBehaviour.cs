/*
 * Track-level mixer that blanks the bound LocalizeString's text when the track playable starts. It
 * does no per-frame mixing, so the per-clip behaviours write the text and colour.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using TMPro;
using Gardador.SBW;

namespace Gardador.SBW
{
    public class LocalizeTextMixerBehaviour : PlayableBehaviour
    {
        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            var localizeString = info.output.GetUserData() as LocalizeString;

            // Returns quietly when the track has no LocalizeString bound.
            if(localizeString == null || localizeString.gameObject == null){
                return;
            }

            var text = localizeString.gameObject.GetComponent<TMP_Text>();

            text.SetText(string.Empty);
            localizeString.RefreshString(string.Empty);
        }
    }
}
