/*
 * Pairs string keys with Animancer transitions taken from transition assets set in the Inspector,
 * and collects them into a key-to-transition lookup. Both pair types expose their transition
 * through the same interface, so AddAssets accepts a mix of them, and TryGetTransition fetches by
 * key without throwing on a miss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Animancer;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class TransitionAssetPair : IClipTransitionPair
    {
        [SerializeField]
        private string key;

        [SerializeField]
        private ClipTransitionAsset.UnShared assetTransition;

        public string Key => key;
        public ITransition Transition => assetTransition;
    }

    [Serializable]
    public class Float1ControllerTransitionAssetPair : IClipTransitionPair
    {
        [SerializeField]
        private string key;

        [SerializeField]
        private Float1ControllerTransitionAsset.UnShared assetTransition;

        public string Key => key;
        public ITransition Transition => assetTransition;
    }

    public class AnimancerTransitionDictionary
    {
        private Dictionary<string, ITransition> transitions = new();

        public bool TryGetTransition(string key, out ITransition transition)
        {
            return transitions.TryGetValue(key, out transition);
        }

        public void AddAssets(IEnumerable<IClipTransitionPair> pairs)
        {
            foreach (var pair in pairs)
            {
                // TryAdd keeps the first transition stored for a key and ignores later pairs with
                // the same key, including ones from later AddAssets calls until Clear.
                transitions.TryAdd(pair.Key, pair.Transition);
            }
        }

        public void Clear()
        {
            transitions.Clear();
        }
    }

}
