/*
 * Timeline track that accepts FloatRangeClips and binds to a FloatRangeRecipient. It passes the
 * mixer the clip array and the PlayableDirector on the owning object, and the mixer needs both to
 * compute clip positions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Gardador.SBW
{
    [TrackClipType(typeof(FloatRangeClip))]
    [TrackBindingType(typeof(FloatRangeRecipient))]
    [TrackColor(0f, 1f, 0f)]
    public class FloatRangeTrack : TrackAsset
    {
        override public Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            var playable = ScriptPlayable<FloatRangeMixerBehaviour>.Create(graph, inputCount);
            playable.GetBehaviour().Clips    = GetClips().ToArray();
            playable.GetBehaviour().Director = go.GetComponent<PlayableDirector>();
            return playable;
        }
    }
}
