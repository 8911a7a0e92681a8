/*
 * Serialized start and end values for a float range clip; start defaults to 0 and end to 1.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Gardador.SBW
{
    [System.Serializable]
    public class FloatRangeBehaviour : PlayableBehaviour
    {
        [SerializeField]
        public float start;
        
        [SerializeField]
        public float end = 1f;
    }
}
