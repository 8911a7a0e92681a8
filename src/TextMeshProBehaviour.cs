/*
 * Serialized data for a TextMeshProClip: the text shown while the clip is active and the colours
 * the mixer fades between.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Gardador.SBW
{
    [System.Serializable]
    public class TextMeshProBehaviour : PlayableBehaviour
    {
        [Multiline(2)]
        public string text;
        public Color startFontColor;
        public Color endFontColor;
        
    }
}
