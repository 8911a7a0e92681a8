/*
 * Defines a Timeline clip asset that holds a start and end color, allows speed changes and
 * blending, and builds a script playable for the graph.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

namespace Gardador.SBW
{
    [System.Serializable]
    public class ColorBehaviour : PlayableBehaviour
    {
        public Color startColor;
        public Color endColor;
    }

    public class ColorClip : PlayableAsset, ITimelineClipAsset
    {
        public ColorBehaviour behaviour = new ColorBehaviour();

        public ClipCaps clipCaps
        {
            get { return ClipCaps.SpeedMultiplier | ClipCaps.Blending; }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            // Creates a new behaviour playable with zero input ports.
            return ScriptPlayable<ColorBehaviour>.Create(graph, 0);
        }
    }
}
