/*
 * Stores two Inspector-edited arrays of animation transition pairs in a ScriptableObject asset,
 * one plain and one of the Float1 controller kind, and exposes both as read-only properties.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/Player/AnimationAssetList")]
    public class PlayerAnimationAssetList : ScriptableObject
    {
        [SerializeField]
        private TransitionAssetPair[] assetPairs;
        public TransitionAssetPair[] AssetPairs => assetPairs;

        [SerializeField]
        private Float1ControllerTransitionAssetPair[] float1AssetPairs;
        public Float1ControllerTransitionAssetPair[] Float1AssetPairs => float1AssetPairs;
    }
}
