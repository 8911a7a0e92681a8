using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Gardador.SBW
{
    /// <summary>
    /// The behaviour field is serialized, so its values are saved with the asset.
    /// </summary>
    public class TextMeshProClip : PlayableAsset, ITimelineClipAsset
    {
        [SerializeField]
        TextMeshProBehaviour behaviour = new TextMeshProBehaviour();

        public TextMeshProBehaviour Behaviour { get{ return behaviour; } }

        public ClipCaps clipCaps
        {
            get { return ClipCaps.Blending | ClipCaps.SpeedMultiplier; }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            // Mixer reads values from Behaviour, so the playable carries none.
            return ScriptPlayable<TextMeshProBehaviour>.Create(graph, 0);
        }
    }
}
