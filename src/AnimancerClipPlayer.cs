/*
 * Maps string keys to animation clips set in the Inspector and plays them by key on an Animancer
 * component found under a model object. Awake fills the lookup table and finds the component, so
 * CrossFade works only after Awake has run.
 */
using System;
using System.Collections.Generic;
using Animancer;
using UnityEngine;

namespace Gardador.SBW
{
    public class AnimancerClipPlayer : MonoBehaviour
    {
        [Serializable]
        public class ClipPair
        {
            [SerializeField]
            private string key;

            [SerializeField]
            private AnimationClip clip;

            public string Key => key;
            public AnimationClip Clip => clip;
        }

        [SerializeField]
        private GameObject modelParent;

        [SerializeField]
        private ClipPair[] clipPairs;

        private AnimancerComponent animancer;

        private Dictionary<string, UnityEngine.AnimationClip> clips = new();

        public AnimancerState CrossFade(string key, float duration)
        {
            // An unknown key throws KeyNotFoundException rather than returning null.
            AnimationClip clip = clips[key];
            return animancer.Play(clip, duration, FadeMode.FixedSpeed);
        }

        private void Awake()
        {
            animancer = modelParent.GetComponentInChildren<AnimancerComponent>();

            foreach (var pair in clipPairs)
            {
                // Dictionary.Add throws on a repeated key, so two pairs with the same key end
                // Awake at that pair.
                clips.Add(pair.Key, pair.Clip);
            }
        }
    }
}
