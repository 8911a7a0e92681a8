/*
 * Timeline track that accepts LocalizeTextClips, binds to a LocalizeString, and uses a mixer that
 * only clears text at start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using TMPro;
using Gardador.SBW;

namespace Gardador.SBW
{
    [TrackClipType(typeof(LocalizeTextClip))]
    [TrackBindingType(typeof(LocalizeString))]
    [TrackColor(0f, 0.5f, 1f)]
    public class LocalizeTextTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return ScriptPlayable<LocalizeTextMixerBehaviour>.Create(graph, inputCount);
        }
    }
}
