/*
 * Clip asset holding a serialized LocalizeTextBehaviour. It exposes that behaviour and its speaker
 * master data, and allows blending and speed changes.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Zenject;

namespace Gardador.SBW
{
    public class LocalizeTextClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get { return ClipCaps.Blending | ClipCaps.SpeedMultiplier; }
        }

        [SerializeField]
        LocalizeTextBehaviour behaviour = new LocalizeTextBehaviour();

        public LocalizeTextBehaviour Behaviour { get{ return behaviour; } }

        public IDemoSceneSpeakerMasterData SpeakerMasterData { get{ return behaviour.SpeakerMasterData; } }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            // The serialized behaviour is the template, so the runtime behaviour starts with this
            // clip's key, colours, indices and voice flag.
            return ScriptPlayable<LocalizeTextBehaviour>.Create(graph, behaviour, 0);
        }
    }
}
