// Stand-in for Unity's AudioSource and AudioClip: a source plays its clip for the clip's length on the engine loop's unscaled time; no sound is made.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;

        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public sealed class AudioSource : Behaviour
    {
        private bool playing;
        private bool paused;
        private bool ticking;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float time { get; set; }
        public bool isPlaying => playing && !paused;

        public void Play()
        {
            time = 0f;
            paused = false;
            playing = clip != null;
            if (playing && !ticking)
            {
                ticking = true;
                EngineLoop.Schedule(LoopStage.Update, Tick);
            }
        }

        /// <summary>
        /// The delay is ignored and playback starts at once, while Unity waits the given number of
        /// seconds.
        /// </summary>
        public void PlayDelayed(float delay) => Play();

        public void Stop()
        {
            playing = false;
            paused = false;
            time = 0f;
        }

        public void Pause() => paused = playing;
        public void UnPause() => paused = false;

        /// <summary>
        /// Empty body: nothing plays and time is untouched, while Unity plays the clip once over
        /// the source's own sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        private bool Tick()
        {
            if (isDestroyed || !playing || clip == null)
            {
                playing = false;
                ticking = false;
                return false;
            }
            if (!paused && isActiveAndEnabled)
            {
                time += Time.unscaledDeltaTime * System.Math.Abs(pitch);
                if (time >= clip.length)
                {
                    if (loop && clip.length > 0f)
                    {
                        time %= clip.length;
                    }
                    else
                    {
                        Stop();
                        ticking = false;
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
