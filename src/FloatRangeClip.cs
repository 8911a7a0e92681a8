/*
 * Clip asset that stores a serialized FloatRangeBehaviour and allows blending and speed changes on
 * the Timeline.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Gardador.SBW
{
    public class FloatRangeClip : PlayableAsset, ITimelineClipAsset
    {
        public FloatRangeBehaviour Behaviour { get { return behaviour; } }

        [SerializeField]
        private FloatRangeBehaviour behaviour = new FloatRangeBehaviour();

        public ClipCaps clipCaps
        {
            get { return ClipCaps.Blending | ClipCaps.SpeedMultiplier; }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            // Creates a fresh behaviour without this asset's data, so the mixer reads start and
            // end through the asset's Behaviour property instead.
            return ScriptPlayable<FloatRangeBehaviour>.Create(graph, 0);
        }
    }
}
