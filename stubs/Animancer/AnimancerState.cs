// Stand-in for Animancer's states: time, speed, weight and events of a played clip or controller; a clip ends after AnimationClip.length and fires its end event once per Play.
using System.Collections;
using UnityEngine;

namespace Animancer
{
    public abstract class AnimancerState : IEnumerator
    {
        internal bool endFired;
        internal float fadeSpeed;
        private float targetWeight;

        public object Key { get; internal set; }

        public virtual AnimationClip Clip => null;

        public virtual float Length => 0f;

        public float Time { get; set; }

        public float Speed { get; set; } = 1f;

        public float Weight { get; set; }

        public bool IsPlaying { get; internal set; }

        public AnimancerEvent.Sequence Events { get; internal set; } = new AnimancerEvent.Sequence();

        // A state with no length (a blank clip) counts as at its end once time has passed; a controller state never ends.
        public float NormalizedTime
        {
            get => Length > 0f ? Time / Length : Ends && Time > 0f ? 1f : 0f;
            set => Time = value * Length;
        }

        internal virtual bool Ends => true;

        object IEnumerator.Current => null;

        // Waiting on a state (as a coroutine or ToUniTask) lasts while it plays and has not reached its end.
        bool IEnumerator.MoveNext() => IsPlaying && Ends && NormalizedTime < 1f;

        void IEnumerator.Reset()
        {
        }

        internal void Stop()
        {
            IsPlaying = false;
            Weight = 0f;
            fadeSpeed = 0f;
            Time = 0f;
        }

        internal void StartFade(float target, float fadeDuration, FadeMode mode)
        {
            targetWeight = target;
            fadeSpeed = mode == FadeMode.FixedSpeed ? 1f / fadeDuration : Mathf.Abs(target - Weight) / fadeDuration;
        }

        internal void Advance(float deltaTime)
        {
            if (!IsPlaying)
            {
                return;
            }
            if (fadeSpeed > 0f)
            {
                Weight = Mathf.MoveTowards(Weight, targetWeight, fadeSpeed * deltaTime);
                if (Weight == targetWeight)
                {
                    fadeSpeed = 0f;
                    if (targetWeight == 0f)
                    {
                        Stop();
                        return;
                    }
                }
            }
            float previous = NormalizedTime;
            Time += deltaTime * Speed;
            float current = NormalizedTime;
            Events.Invoke(previous, current);
            if (!endFired && Ends && (Speed >= 0f ? current >= 1f : current <= 0f))
            {
                endFired = true;
                Events.OnEnd?.Invoke();
            }
        }
    }

    public class ClipState : AnimancerState
    {
        private readonly AnimationClip clip;

        public ClipState(AnimationClip clip)
        {
            this.clip = clip;
        }

        public override AnimationClip Clip => clip;

        public override float Length => clip != null ? clip.length : 0f;
    }

    public class ControllerState : AnimancerState
    {
        internal override bool Ends => false;
    }

    public class Float1ControllerState : ControllerState
    {
        public float Parameter { get; set; }
    }
}
