// Stand-in for DarkTonic Master Audio: makes no sound; keeps every sound played (group, volume, place), its stop, pause and fade, and each playlist controller's playlist, state and volume.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DarkTonic.MasterAudio
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SoundGroupAttribute : PropertyAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PlaylistAttribute : PropertyAttribute
    {
    }

    public class MasterAudio : MonoBehaviour
    {
        static readonly List<SoundGroupVariation> playedSounds = new List<SoundGroupVariation>();
        static readonly List<Playlist> noPlaylists = new List<Playlist>();

        public List<Playlist> musicPlaylists = new List<Playlist>();

        static MasterAudio()
        {
            EngineLoop.Resetting += () =>
            {
                playedSounds.Clear();
                IsMixerPaused = false;
                Instance = null;
            };
        }

        public static MasterAudio Instance { get; private set; }

        // Every sound played since the last EngineLoop.Reset, in order.
        public static IReadOnlyList<SoundGroupVariation> PlayedSounds
        {
            get
            {
                return playedSounds;
            }
        }

        public static bool IsMixerPaused { get; private set; }

        public static List<Playlist> MusicPlaylists
        {
            get
            {
                return Instance != null ? Instance.musicPlaylists : noPlaylists;
            }
        }

        protected virtual void Awake()
        {
            Instance = this;
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Nothing is played and no sound group is checked: every call is recorded and counts as a
        /// success. Master Audio, by contrast, does not play a group that does not exist.
        /// </summary>
        static PlaySoundResult Play(string sType, float volumePercentage, float? pitch, float delaySoundTime, string variationName, Vector3? position, Transform followTransform)
        {
            var variation = new SoundGroupVariation(sType, variationName, volumePercentage, pitch, delaySoundTime, position, followTransform);
            playedSounds.Add(variation);
            return new PlaySoundResult
            {
                SoundPlayed = delaySoundTime <= 0f,
                SoundScheduled = delaySoundTime > 0f,
                ActingVariation = variation
            };
        }

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            Play(sType, volumePercentage, pitch, delaySoundTime, variationName, null, null);
            return true;
        }

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return Play(sType, volumePercentage, pitch, delaySoundTime, variationName, null, null);
        }

        public static bool PlaySound3DAtVector3AndForget(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            Play(sType, volumePercentage, pitch, delaySoundTime, variationName, sourcePosition, null);
            return true;
        }

        public static PlaySoundResult PlaySound3DAtVector3(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return Play(sType, volumePercentage, pitch, delaySoundTime, variationName, sourcePosition, null);
        }

        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return Play(sType, volumePercentage, pitch, delaySoundTime, variationName, sourceTrans != null ? sourceTrans.position : (Vector3?)null, sourceTrans);
        }

        public static void StopAllOfSound(string sType)
        {
            foreach (var variation in playedSounds.ToArray())
            {
                if (variation.SoundGroupName == sType)
                {
                    variation.Stop();
                }
            }
        }

        public static void PauseMixer()
        {
            // Only a flag is set, and recorded sounds keep IsPlaying. Master Audio instead pauses
            // every playing sound.
            IsMixerPaused = true;
        }

        public static void UnpauseMixer()
        {
            IsMixerPaused = false;
        }

        public static void StopMixer()
        {
            foreach (var variation in playedSounds.ToArray())
            {
                variation.Stop();
            }
        }

        [Serializable]
        public class Playlist
        {
            public string playlistName = "new playlist";
        }
    }

    public class PlaySoundResult
    {
        public bool SoundPlayed { get; set; }

        public bool SoundScheduled { get; set; }

        public SoundGroupVariation ActingVariation { get; set; }
    }

    // One play of a sound group. With no clip to run out, it counts as playing until it is stopped or faded out.
    public class SoundGroupVariation
    {
        internal SoundGroupVariation(string soundGroupName, string variationName, float volume, float? pitch, float delay, Vector3? position, Transform followTransform)
        {
            SoundGroupName = soundGroupName;
            VariationName = variationName;
            Volume = volume;
            Pitch = pitch;
            Delay = delay;
            Position = position;
            FollowTransform = followTransform;
            IsPlaying = true;
        }

        public string SoundGroupName { get; }

        public string VariationName { get; }

        public float Volume { get; private set; }

        public float? Pitch { get; }

        public float Delay { get; }

        public Vector3? Position { get; }

        public Transform FollowTransform { get; }

        public bool IsPlaying { get; private set; }

        public void Stop(bool stopEndDetection = false, bool skipLinked = false)
        {
            // Both arguments are ignored.
            IsPlaying = false;
        }

        public void FadeOutNowAndStop(float fadeTime, Action completionCallback = null)
        {
            if (!IsPlaying)
            {
                return;
            }
            if (fadeTime <= 0f)
            {
                Stop();
                completionCallback?.Invoke();
                return;
            }
            float startVolume = Volume;
            float elapsed = 0f;
            EngineLoop.Schedule(LoopStage.Update, () =>
            {
                if (!IsPlaying)
                {
                    return false;
                }
                elapsed += Time.deltaTime;
                Volume = Mathf.Lerp(startVolume, 0f, elapsed / fadeTime);
                if (elapsed < fadeTime)
                {
                    return true;
                }
                Stop();
                completionCallback?.Invoke();
                return false;
            });
        }
    }

    public class PlaylistController : MonoBehaviour
    {
        static readonly List<PlaylistController> instances = new List<PlaylistController>();

        PlaylistStates playlistState = PlaylistStates.Stopped;

        static PlaylistController()
        {
            EngineLoop.Resetting += instances.Clear;
        }

        public enum PlaylistStates
        {
            NotInScene,
            Stopped,
            Playing,
            Paused
        }

        public static List<PlaylistController> Instances
        {
            get
            {
                instances.RemoveAll(controller => controller == null);
                return instances;
            }
        }

        /// <summary>
        /// The volume is stored only and changes no audio in this stub.
        /// </summary>
        public float PlaylistVolume { get; set; } = 1f;

        public string CurrentPlaylistName { get; private set; }

        public string CurrentSongName { get; private set; }

        public PlaylistStates PlaylistState
        {
            get
            {
                return this == null || !gameObject.activeInHierarchy ? PlaylistStates.NotInScene : playlistState;
            }
        }

        protected virtual void Awake()
        {
            instances.Add(this);
        }

        protected virtual void OnDestroy()
        {
            instances.Remove(this);
        }

        public void StartPlaylist(string playlistName, string initialSongName = null)
        {
            // The name is taken as given. No song is played and there is no check that such a
            // playlist exists.
            CurrentPlaylistName = playlistName;
            CurrentSongName = initialSongName;
            playlistState = PlaylistStates.Playing;
        }

        public void StopPlaylist(bool onlyFadingClip = false)
        {
            // The onlyFadingClip argument is ignored, and the state becomes Stopped at once.
            playlistState = PlaylistStates.Stopped;
        }

        public void PausePlaylist()
        {
            if (playlistState == PlaylistStates.Playing)
            {
                playlistState = PlaylistStates.Paused;
            }
        }

        public void UnpausePlaylist()
        {
            if (playlistState == PlaylistStates.Paused)
            {
                playlistState = PlaylistStates.Playing;
            }
        }
    }

    public class DynamicSoundGroupCreator : MonoBehaviour
    {
    }
}

namespace DarkTonic.MasterAudio
{
    public static class TransformExtensions
    {
        public static void DestroyAllChildren(this UnityEngine.Transform transform)
        {
            for (var i = transform.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
