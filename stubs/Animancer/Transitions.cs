// Stand-in for Animancer's transitions and transition assets: what to play (clip or float controller), its speed, fade and events; UnShared keeps the state it last played.
using System;
using UnityEngine;

namespace Animancer
{
    public interface ITransition
    {
        object Key { get; }

        float FadeDuration { get; }

        FadeMode FadeMode { get; }

        AnimancerState CreateState();

        void Apply(AnimancerState state);
    }

    [Serializable]
    public class ClipTransition : ITransition
    {
        [SerializeField] private AnimationClip clip;
        [SerializeField] private float speed = 1f;
        [SerializeField] private float fadeDuration = 0.25f;
        private AnimancerEvent.Sequence events = new AnimancerEvent.Sequence();

        public AnimationClip Clip { get => clip; set => clip = value; }

        public float Speed { get => speed; set => speed = value; }

        public float FadeDuration { get => fadeDuration; set => fadeDuration = value; }

        public FadeMode FadeMode => FadeMode.FixedSpeed;

        public AnimancerEvent.Sequence Events => events;

        public object Key => clip;

        public AnimancerState CreateState() => new ClipState(clip);

        public void Apply(AnimancerState state)
        {
            state.Speed = speed;
            state.Events = events;
        }
    }

    [Serializable]
    public class Float1ControllerTransition : ITransition
    {
        [SerializeField] private float speed = 1f;
        [SerializeField] private float fadeDuration = 0.25f;

        public float Speed { get => speed; set => speed = value; }

        public float FadeDuration { get => fadeDuration; set => fadeDuration = value; }

        public FadeMode FadeMode => FadeMode.FixedSpeed;

        public object Key => this;

        public AnimancerState CreateState() => new Float1ControllerState();

        public void Apply(AnimancerState state)
        {
            state.Speed = speed;
        }
    }

    public class AnimancerTransitionAsset<TTransition> : ScriptableObject where TTransition : ITransition, new()
    {
        [SerializeField] private TTransition transition = new TTransition();

        public TTransition Transition { get => transition; set => transition = value; }

        [Serializable]
        public class UnShared<TAsset, TState> : ITransition where TAsset : AnimancerTransitionAsset<TTransition> where TState : AnimancerState
        {
            [SerializeField] private TAsset asset;

            public TAsset Asset { get => asset; set => asset = value; }

            public TState State { get; private set; }

            public object Key => asset.Transition.Key;

            public float FadeDuration => asset.Transition.FadeDuration;

            public FadeMode FadeMode => asset.Transition.FadeMode;

            public AnimancerState CreateState() => asset.Transition.CreateState();

            public void Apply(AnimancerState state)
            {
                asset.Transition.Apply(state);
                State = (TState)state;
            }
        }
    }

    public class ClipTransitionAsset : AnimancerTransitionAsset<ClipTransition>
    {
        [Serializable]
        public class UnShared : UnShared<ClipTransitionAsset, ClipState>
        {
        }
    }

    public class Float1ControllerTransitionAsset : AnimancerTransitionAsset<Float1ControllerTransition>
    {
        [Serializable]
        public class UnShared : UnShared<Float1ControllerTransitionAsset, Float1ControllerState>
        {
        }
    }
}
