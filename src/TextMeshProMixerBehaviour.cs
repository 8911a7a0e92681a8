/*
 * Timeline mixer that writes text and colour to a bound TMP_Text each frame from the
 * TextMeshProClips active at the director's time. The colour is the weighted sum of each active
 * clip's start-to-end lerp. The text comes from an active clip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Gardador.SBW;

namespace Gardador.SBW
{
    //Mixerを実装
    public class TextMeshProMixerBehaviour : PlayableBehaviour
    {
        public TimelineClip[] Clips { get; set; }
        public PlayableDirector Director { get; set; }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            var target = playerData as TMPro.TMP_Text;

            if(target == null){
                return;
            }

            var offset = Director.time;
            var text   = string.Empty;
            var color  = Color.clear;

            for(var i=0; i < Clips.Length; ++i){
                var clip      = Clips[i];
                var textMesh  = clip.asset as TextMeshProClip;
                var behaviour = textMesh.Behaviour;
                var weight    = playable.GetInputWeight(i);

                // For example, director time 5, clip start 4 and duration 2 give 0.5, which is
                // halfway between the clip's two colours.
                var time      = (float)((offset - clip.start) / clip.duration);

                if(time >= 0.0f && time <= 1.0f){
                    // When clips overlap, the text comes from the last active clip in array order
                    // regardless of weight.
                    text          = textMesh.Behaviour.text;
                    var startFontColor = behaviour.startFontColor;
                    var endFontColor   = behaviour.endFontColor;

                    color += Color.Lerp(startFontColor, endFontColor, time) * weight;
                }

                // These writes sit inside the loop, so the values after the last clip are the ones
                // that remain. With no active clip they are an empty string and Color.clear, and
                // with no clips nothing is written.
                target.SetText(text);
                target.color = color;
            }
        }
    }
}
