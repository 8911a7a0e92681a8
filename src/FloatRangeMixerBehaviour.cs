/*
 * Mixes FloatRangeClips into one float that is sent each frame to the bound FloatRangeRecipient,
 * together with whether a clip is contributing. Inside a clip, the value is its start-to-end lerp
 * scaled by the input weight. Outside all clips, the value is the end value of the last clip whose
 * start has passed, or 0 before any clip starts.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Gardador.SBW
{

    public class FloatRangeMixerBehaviour : PlayableBehaviour
    {
        private TimelineClip currentClip;
        public TimelineClip[] Clips { get; set; }
        public PlayableDirector Director { get; set; }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            var target = playerData as FloatRangeRecipient;

            if(target == null){
                return;
            }

            var value         = 0f;
            currentClip       = null;
            TimelineClip tmpClip = null;
            var       weight  = 0f;
            // The position is normalized per clip. For example, time 6, start 4 and duration 4
            // give 0.5, and a lerp from 0 to 10 at weight 1 gives 5.
            var       offset  = Director.time;

            for(var i=0; i < Clips.Length; ++i){
                var clip      = Clips[i];
                var range     = clip.asset as FloatRangeClip;
                weight        = playable.GetInputWeight(i);
                var time      = (float)((offset - clip.start) / clip.duration);

                // tmpClip ends up as the last clip in array order whose start has passed, not
                // necessarily the one that started latest in time.
                if(time >= 0.0f){
                    tmpClip = clip;
                    // A clip with zero weight adds nothing and does not count as current.
                    if(time <= 1.0f && weight > 0f){
                        currentClip = clip;
                        var start   = range.Behaviour.start;
                        var end     = range.Behaviour.end;

                        value += Mathf.Lerp(start, end, time) * weight;
                    }
                }
            }

            // Fallback case: after a clip with end 5 finishes, the value stays 5 and the recipient
            // is told no clip is playing.
            if(currentClip == null){
                if(tmpClip != null){
                    value =(tmpClip.asset as FloatRangeClip).Behaviour.end;
                }else{
                    value = 0f;
                }
            }

            target.UpdateFromTimeLineBehaviour(value, currentClip != null);
        }

        public override void OnGraphStart(Playable playable)
        {
            currentClip = null;
            base.OnGraphStart(playable);
        }

        public override void OnGraphStop(Playable playable)
        {
            currentClip = null;
            base.OnGraphStop(playable);
        }
    }
}
