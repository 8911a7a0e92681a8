/*
 * Timeline track that accepts ColorClips and binds to a UI Graphic. It builds a
 * ColorMixerBehaviour and hands it the clip array and the PlayableDirector on the owning object.
 * The mixer uses these to compute each clip's position from director time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Gardador.SBW
{
    [TrackClipType(typeof(ColorClip))]
    [TrackBindingType(typeof(Graphic))]
    [TrackColor(1.0f, 0.0f, 0.0f)]
    public class ColorTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            var playable = ScriptPlayable<ColorMixerBehaviour>.Create(graph, inputCount);
            playable.GetBehaviour().Clips    = GetClips().ToArray();
            playable.GetBehaviour().Director = go.GetComponent<PlayableDirector>();
            return playable;
        }

        /// <summary>
        /// The body is empty, so this track adds no properties to the director's preview gathering.
        /// </summary>
        public override void GatherProperties(PlayableDirector director, IPropertyCollector driver)
        {
            
        }
    }
}
