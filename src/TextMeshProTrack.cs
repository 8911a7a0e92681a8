/*
 * Timeline track that accepts TextMeshProClips and binds to a TMP_Text. The mixer it creates gets
 * the clip array and the PlayableDirector on the owning object, which it needs to place director
 * time within each clip.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using TMPro;

namespace Gardador.SBW
{
    [TrackClipType(typeof(TextMeshProClip))]
    [TrackBindingType(typeof(TMP_Text))]
    [TrackColor(0f, 0.5f, 1f)]
    public class TextMeshProTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            var playable = ScriptPlayable<TextMeshProMixerBehaviour>.Create(graph, inputCount);
            playable.GetBehaviour().Clips    = GetClips().ToArray();
            playable.GetBehaviour().Director = go.GetComponent<PlayableDirector>();
            return playable;
        }
    }
}
