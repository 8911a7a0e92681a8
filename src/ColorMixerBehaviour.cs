using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Gardador.SBW
{
    /// <summary>
    /// Timeline mixer that colours a bound Graphic each frame by summing the weighted colours of
    /// every ColorClip active at the director's current time.
    /// </summary>
    public class ColorMixerBehaviour : PlayableBehaviour
    {
        public TimelineClip[] Clips { get; set; }
        public PlayableDirector Director { get; set; }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            var target = playerData as Graphic;

            if(target == null){
                return;
            }

            // The director's absolute time is used with each clip's start and duration to get a 0
            // to 1 position. For example, director time 3, clip start 2 and duration 4 give 0.25.
            var offset = Director.time;
            var color  = Color.clear;

            for(var i=0; i < Clips.Length; ++i){
                var clip = Clips[i];
                var value = clip.asset as ColorClip;
                var behaviour = value.behaviour;
                var weight = playable.GetInputWeight(i);

                var time = (float)((offset - clip.start) / clip.duration);

                // Clips outside their span add nothing, so with no active clip the colour stays
                // Color.clear and the Graphic turns fully transparent.
                if(time >= 0.0f && time <= 1.0f){
                    var startColor = behaviour.startColor;
                    var endColor   = behaviour.endColor;

                    // Where two clips overlap in a blend, their input weights split the mix
                    // between them.
                    color += Color.Lerp(startColor, endColor, time) * weight;
                }
            }

            target.color = color;
        }

        
    }
}
