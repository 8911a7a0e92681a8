// Stand-in for Animancer's AnimancerComponent and layers: each layer keeps one state per clip or transition key, plays, fades and stops them; time advances on the engine loop; nothing is posed.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.StandIn;

namespace Animancer
{
    /// <summary>
    /// Only two of Animancer's fade modes exist here; FromStart and the normalized modes are
    /// absent.
    /// </summary>
    public enum FadeMode
    {
        FixedSpeed,
        FixedDuration
    }

    public class AnimancerComponent : MonoBehaviour
    {
        // Kept outside the component's fields so a copy made by Instantiate starts with no states.
        private sealed class Playback
        {
            public AnimancerLayerList Layers;
            public bool Scheduled;
        }

        private static readonly ConditionalWeakTable<AnimancerComponent, Playback> playbacks = new ConditionalWeakTable<AnimancerComponent, Playback>();

        [SerializeField] private Animator animator;

        public Animator Animator
        {
            get => animator != null ? animator : animator = GetComponent<Animator>();
            set => animator = value;
        }

        public AnimancerLayerList Layers => Current.Layers;

        private Playback Current => playbacks.GetValue(this, _ => new Playback { Layers = new AnimancerLayerList(this) });

        public AnimancerState Play(AnimationClip clip) => Layers[0].Play(clip, () => new ClipState(clip), 0f, FadeMode.FixedSpeed);

        public AnimancerState Play(AnimationClip clip, float fadeDuration, FadeMode mode = FadeMode.FixedSpeed)
        {
            return Layers[0].Play(clip, () => new ClipState(clip), fadeDuration, mode);
        }

        public AnimancerState Play(ITransition transition) => Layers[0].Play(transition);

        public bool IsPlaying(ITransition transition)
        {
            return transition != null && Layers.Find(transition.Key) is AnimancerState state && state.IsPlaying;
        }

        public void Stop()
        {
            foreach (AnimancerLayer layer in Layers.All)
            {
                layer.Stop();
            }
        }

        public void Stop(object key)
        {
            if (key != null)
            {
                Layers.Find(key)?.Stop();
            }
        }

        // Applies the states to the model at once; the stand-in has no pose to apply.
        public void Evaluate()
        {
        }

        internal void Schedule()
        {
            if (!Current.Scheduled)
            {
                Current.Scheduled = true;
                EngineLoop.Schedule(LoopStage.Update, Advance);
            }
        }

        private bool Advance()
        {
            if (this == null)
            {
                return false;
            }
            if (isActiveAndEnabled)
            {
                foreach (AnimancerLayer layer in Layers.All)
                {
                    layer.Advance(Time.deltaTime);
                }
            }
            return true;
        }
    }

    public sealed class AnimancerLayerList
    {
        private readonly AnimancerComponent component;
        private readonly List<AnimancerLayer> layers = new List<AnimancerLayer>();

        internal AnimancerLayerList(AnimancerComponent component)
        {
            this.component = component;
        }

        // A layer is made when first asked for, with any below it.
        public AnimancerLayer this[int index]
        {
            get
            {
                while (layers.Count <= index)
                {
                    layers.Add(new AnimancerLayer(component));
                }
                return layers[index];
            }
        }

        internal List<AnimancerLayer> All => layers;

        internal AnimancerState Find(object key)
        {
            foreach (AnimancerLayer layer in layers)
            {
                if (layer.States.TryGetValue(key, out AnimancerState state))
                {
                    return state;
                }
            }
            return null;
        }
    }

    public class AnimancerLayer
    {
        private readonly AnimancerComponent component;

        internal readonly Dictionary<object, AnimancerState> States = new Dictionary<object, AnimancerState>();

        internal AnimancerLayer(AnimancerComponent component)
        {
            this.component = component;
        }

        public AvatarMask Mask { get; private set; }

        public void SetMask(AvatarMask mask) => Mask = mask;

        public AnimancerState Play(ITransition transition)
        {
            AnimancerState state = GetOrCreate(transition.Key, transition.CreateState);
            transition.Apply(state);
            return Play(state, transition.FadeDuration, transition.FadeMode);
        }

        internal AnimancerState Play(object key, Func<AnimancerState> create, float fadeDuration, FadeMode mode)
        {
            return Play(GetOrCreate(key, create), fadeDuration, mode);
        }

        internal void Stop()
        {
            foreach (AnimancerState state in States.Values)
            {
                state.Stop();
            }
        }

        internal void Advance(float deltaTime)
        {
            foreach (AnimancerState state in new List<AnimancerState>(States.Values))
            {
                state.Advance(deltaTime);
            }
        }

        private AnimancerState GetOrCreate(object key, Func<AnimancerState> create)
        {
            if (!States.TryGetValue(key, out AnimancerState state))
            {
                state = create();
                state.Key = key;
                States.Add(key, state);
            }
            return state;
        }

        // Playing does not restart a state's time. Without a fade the layer's other states stop at once; with one they fade out while this one fades in.
        private AnimancerState Play(AnimancerState state, float fadeDuration, FadeMode mode)
        {
            state.IsPlaying = true;
            state.endFired = false;
            foreach (AnimancerState other in States.Values)
            {
                if (other == state)
                {
                    continue;
                }
                if (fadeDuration <= 0f)
                {
                    other.Stop();
                }
                else if (other.IsPlaying)
                {
                    other.StartFade(0f, fadeDuration, mode);
                }
            }
            if (fadeDuration <= 0f)
            {
                state.Weight = 1f;
                state.fadeSpeed = 0f;
            }
            else
            {
                state.StartFade(1f, fadeDuration, mode);
            }
            component.Schedule();
            return state;
        }
    }
}
