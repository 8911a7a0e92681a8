// Stand-in for Unity's PlayableDirector: plays its asset's duration (from when it is enabled, with playOnAwake) on the engine loop (hold, loop or stop at the end) and raises played, paused and stopped; it evaluates no tracks (a MonoBehaviour here, so the loop drives it).
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public class PlayableDirector : MonoBehaviour
    {
        readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
        PlayableGraph graph;

        public PlayableAsset playableAsset { get; set; }
        public bool playOnAwake { get; set; } = true;
        public double time { get; set; }
        public double initialTime { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0d;
        public PlayState state { get; private set; } = PlayState.Paused;
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public PlayableGraph playableGraph => graph;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public void Play(PlayableAsset asset)
        {
            playableAsset = asset;
            Play();
        }

        public void Play()
        {
            if (!graph.IsValid())
            {
                graph = PlayableGraph.Create(name);
                time = initialTime;
            }
            state = PlayState.Playing;
            played?.Invoke(this);
            if (playableAsset == null)
            {
                Stop();
            }
        }

        public void Pause()
        {
            if (state != PlayState.Playing)
            {
                return;
            }
            state = PlayState.Paused;
            paused?.Invoke(this);
        }

        public void Resume()
        {
            if (graph.IsValid() && state == PlayState.Paused)
            {
                Play();
            }
        }

        public void Stop()
        {
            if (!graph.IsValid())
            {
                return;
            }
            graph.Destroy();
            graph = default;
            state = PlayState.Paused;
            time = initialTime;
            stopped?.Invoke(this);
        }

        /// <summary>
        /// Unity evaluates the graph at the current time; this does nothing.
        /// </summary>
        public void Evaluate()
        {
        }

        public void SetGenericBinding(Object key, Object value)
        {
            bindings[key] = value;
        }

        public Object GetGenericBinding(Object key)
        {
            return key != null && bindings.TryGetValue(key, out Object value) ? value : null;
        }

        void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        void Update()
        {
            if (state != PlayState.Playing || timeUpdateMode == DirectorUpdateMode.Manual)
            {
                return;
            }
            // DSPClock is advanced by unscaled frame time here, not by the audio clock Unity uses.
            time += timeUpdateMode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime;
            double length = duration;
            if (time < length)
            {
                return;
            }
            switch (extrapolationMode)
            {
                case DirectorWrapMode.Hold:
                    time = length;
                    break;
                case DirectorWrapMode.Loop:
                    time = length > 0d ? time % length : 0d;
                    break;
                default:
                    Stop();
                    break;
            }
        }
    }
}
