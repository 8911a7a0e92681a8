/*
 * Plays background music from an asset bundle over two alternating AudioSource channels, so a new
 * track can fade in while the previous one fades out. Play picks the idle channel and starts
 * fading out the channel played last. It then loads the clip in a coroutine and fades it in once
 * loading finishes, and a request id discards loads overtaken by a later Play. Fade coroutines
 * only change per-channel fade rates, and a per-frame update multiplies those by the master volume
 * and copies pitch from the time scale. Clips are cached by name until UnloadUnusedAudioClip drops
 * those no source holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Gardador
{
    public class BGMPlayer : SingletonMonoBehaviour<BGMPlayer>
    {
        /// <summary>
        /// One source per channel, filled by SetupAudioSource during Start, so the entries are null
        /// before then.
        /// </summary>
        private AudioSource[] audioSources = new AudioSource[ChannelNum];
        /// <summary>
        /// Per-channel fade factor in 0..1, written by the fade coroutines; the real source volume
        /// is this times MasterVolume, applied each frame.
        /// </summary>
        private float[] audioVolumeFadeRate = new float[ChannelNum];

        private static readonly string AssetBundleName = "bgm";
        private static readonly int ChannelNum = 2;
        /// <summary>
        /// Channel the next Play fades in on; it flips between 0 and 1 after each Play, so 1 -
        /// nextChannel is the channel started most recently. Example: from 0, Play("a") fades in on
        /// 0; Play("b") then fades out 0 and fades in on 1, leaving this at 0 again.
        /// </summary>
        private int nextChannel = 0;
        private Coroutine fadeInCoroutine = null;
        /// <summary>
        /// Kept so Play and Stop can cancel a running fade-out; it is not cleared when a fade-out
        /// ends by itself.
        /// </summary>
        private Coroutine fadeOutCoroutine = null;
        private AssetBundle assetBundle;
        private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
        private string currentClipName = string.Empty;
        /// <summary>
        /// Incremented by every load-and-play coroutine; a coroutine whose captured id no longer
        /// matches after loading gives up.
        /// </summary>
        private int playRequestId = 0;
        private float masterVolume = 1.0f;

        public float MasterVolume
        {
            get => this.masterVolume;
            // The new value reaches the sources through UpdateVolume on the next frame.
            set
            {
                if (this.masterVolume != value)
                {
                    this.masterVolume = value;
                }
            }
        }

        public string CurrentClipName => this.currentClipName;

        public void SetupParam()
        {
            this.nextChannel = 0;
        }

        public void Play(string fileName, float fadeinDuration = 0f, float fadeoutDuration = 0.5f, float fadeinDelay = 0f, bool isLoop = true)
        {
            // Repeating the current name does nothing, even while its clip is still loading.
            if (this.currentClipName == fileName)
            {
                return;
            }

            // The cancelled fade-out ran on the channel this call is about to reuse for the new
            // clip, which is left at whatever fade rate it had reached.
            if (this.fadeOutCoroutine != null)
            {
                this.StopCoroutine(this.fadeOutCoroutine);
                this.fadeOutCoroutine = null;
            }

            // The channel played last, which now has to fade out.
            var fadeoutChannel = 1 - this.nextChannel;

            // 元々流れていたBGMをフェードアウトさせる
            if (audioSources[fadeoutChannel] != null && audioSources[fadeoutChannel].isPlaying)
            {
                // Stops the channel about to receive the new clip, cutting off anything left from
                // a cancelled fade-out.
                this.audioSources[this.nextChannel].Stop();
                this.fadeOutCoroutine = this.StartCoroutine(this.Fadeout(fadeoutDuration, fadeoutChannel));
            }
            else
            {
                // With nothing to fade out there is nothing to wait for, so the new clip starts
                // without delay.
                fadeinDelay = 0f;
            }

            var fadeinChannel = this.nextChannel;
            // Loading is asynchronous, so the channel flip and the new name below take effect
            // before the clip actually plays.
            this.StartCoroutine(this.AsyncLoadAndPlayAudio(fileName, fadeinDuration, fadeinDelay, fadeinChannel, isLoop));

            // フェードチャンネルを変更
            this.nextChannel = 1 - this.nextChannel;
            this.currentClipName = fileName;
        }

        /// <summary>
        /// Fades out the channel played last over fadeoutDuration seconds and clears
        /// CurrentClipName, so a later Play of the same name is not ignored.
        /// </summary>
        public void Stop(float fadeoutDuration = 1.0f)
        {
            if (this.fadeOutCoroutine != null)
            {
                this.StopCoroutine(this.fadeOutCoroutine);
                this.fadeOutCoroutine = null;
            }

            var fadeoutChannel = 1 - this.nextChannel;
            if (this.audioSources[fadeoutChannel].isPlaying)
            {
                this.audioSources[this.nextChannel].Stop();
                this.fadeOutCoroutine = this.StartCoroutine(this.Fadeout(fadeoutDuration, fadeoutChannel));
            }
            this.currentClipName = string.Empty;
        }

        /// <summary>
        /// Reports on the channel played last; just after Play that is the incoming channel, so
        /// this can be false while its clip is still loading or waiting out its delay.
        /// </summary>
        public bool IsPlaying()
        {
            var channel = 1 - this.nextChannel;
            return this.audioSources[channel].isPlaying;
        }

        /// <summary>
        /// The loop flag is written only once a clip has loaded, so until then this reads the
        /// channel's previous setting (true after setup).
        /// </summary>
        public bool IsLoopPlaying()
        {
            var channel = 1 - this.nextChannel;
            return this.audioSources[channel].loop;
        }

        public bool IsLoadedAudioClip(string fileName)
        {
            return this.audioClips.ContainsKey(fileName);
        }

        /// <summary>
        /// Preloads a clip into the cache without playing it; callers can poll IsLoadedAudioClip to
        /// learn when it is ready.
        /// </summary>
        public void LoadAudioClip(string fileName)
        {
            this.StartCoroutine(this.AsyncLoadAudioClip(fileName));
        }

        /// <summary>
        /// Runs every frame. Example: a fade rate of 0.5 and a MasterVolume of 0.8 give a source
        /// volume of 0.4.
        /// </summary>
        private void UpdateVolume()
        {
            for (int i = 0; i < ChannelNum; ++i)
            {
                this.audioSources[i].volume = this.audioVolumeFadeRate[i] * this.MasterVolume;
            }
        }

        private void UpdatePitch()
        {
            for (int i = 0; i < ChannelNum; ++i)
            {
                // Pitch follows Time.timeScale so the music speeds up or slows down with the game,
                // but stays at 1 while the game is paused at scale 0.
                this.audioSources[i].pitch = Time.timeScale > 0f ? Time.timeScale : 1f;
            }
        }

        /// <summary>
        /// Lowers the channel's fade rate linearly from its starting value to 0, then stops the
        /// source; unscaled time keeps the fade going while the game is paused.
        /// </summary>
        private IEnumerator Fadeout(float duration, int channel)
        {
            var currentTime = 0.0f;
            var firstVol = this.audioVolumeFadeRate[channel];

            while (duration > currentTime)
            {
                currentTime += Time.unscaledDeltaTime;
                // Example: starting at 1 with duration 0.5, after 0.25 s the rate is 0.5; the last
                // step passes the duration, so the negative result clamps to 0. With a duration of
                // 0 the loop is skipped and the source stops at once.
                this.audioVolumeFadeRate[channel] = Mathf.Clamp01(firstVol * (duration - currentTime) / duration);
                yield return null;
            }

            this.audioSources[channel].Stop();
        }

        /// <summary>
        /// Waits delay seconds of real time, starts the source, then raises the fade rate toward 1
        /// over duration; the rate is not reset before Play, so the source keeps its old rate until
        /// the first loop step.
        /// </summary>
        private IEnumerator Fadein(float duration, float delay, int channel)
        {
            yield return new WaitForSecondsRealtime(delay);

            this.audioSources[channel].Play();

            var currentTime = 0.0f;
            while (duration > currentTime)
            {
                currentTime += Time.unscaledDeltaTime;
                // Example: with a duration of 2, after 0.5 s the rate is 0.25.
                this.audioVolumeFadeRate[channel] = Mathf.Clamp01(currentTime / duration);
                yield return null;
            }

            // Leaves exactly 1 at the end, and also covers a duration of 0, which skips the loop.
            this.audioVolumeFadeRate[channel] = 1f;
        }

        private IEnumerator AsyncLoadAndPlayAudio(string fileName, float duration, float delay, int channel, bool isLoop)
        {
            var requestId = ++this.playRequestId;
            yield return this.StartCoroutine(this.AsyncLoadAudioClip(fileName));

            // A newer play request was made while this clip was loading.
            if (requestId != this.playRequestId)
            {
                yield break;
            }

            // Only one fade-in runs at a time; the cancelled one leaves its channel at the rate
            // reached so far.
            if (this.fadeInCoroutine != null)
            {
                this.StopCoroutine(this.fadeInCoroutine);
                this.fadeInCoroutine = null;
            }

            var fadeoutChannel = 1 - channel;
            // If the other channel still plays while no fade-out reference is held, it is cut off
            // at once rather than overlapping the new clip.
            if (this.audioSources[fadeoutChannel] != null && this.audioSources[fadeoutChannel].isPlaying && this.fadeOutCoroutine == null)
            {
                this.audioSources[fadeoutChannel].Stop();
            }

            this.audioSources[channel].clip = this.audioClips[fileName];
            this.audioSources[channel].loop = isLoop;
            this.fadeInCoroutine = this.StartCoroutine(this.Fadein(duration, delay, channel));
        }

        /// <summary>
        /// Returns at once for a cached name; otherwise waits frame by frame until Start has
        /// received the asset bundle, then loads the clip asynchronously and caches it.
        /// </summary>
        private IEnumerator AsyncLoadAudioClip(string fileName)
        {
            if (this.IsLoadedAudioClip(fileName))
            {
                yield break;
            }

            while (this.assetBundle == null)
            {
                yield return null;
            }

            var request = this.assetBundle.LoadAssetAsync<AudioClip>(fileName);
            yield return request;
            // The result is null when no AudioClip of that name is found; null is cached too, so
            // IsLoadedAudioClip turns true either way.
            var audioClip = request.asset as AudioClip;
            this.audioClips[fileName] = audioClip;
        }

        /// <summary>
        /// Builds one template object carrying an AudioSource, clones it once per channel under
        /// this object, then destroys the template so only the clones remain.
        /// </summary>
        private void SetupAudioSource()
        {
            var audioSource = new GameObject("AudioSource", new System.Type[] { typeof(AudioSource) });

            for (int i = 0; i < ChannelNum; ++i)
            {
                var obj = Object.Instantiate(audioSource, this.transform);
                obj.name = audioSource.name;
                this.audioSources[i] = obj.GetComponent<AudioSource>();
                this.audioSources[i].volume = this.MasterVolume;
                this.audioSources[i].loop = true;
                this.audioVolumeFadeRate[i] = 1f;
            }

            Object.DestroyImmediate(audioSource);
        }

        #region MonoBehaviour functions

        /// <summary>
        /// 起動時処理
        /// </summary>
        private void Start()
        {
            // The bundle arrives asynchronously; until it is set, every clip load waits in
            // AsyncLoadAudioClip.
            Observable.FromCoroutine<AssetBundle[]>(observer => AssetBundleManager.LoadAssetBundle(AssetBundleName, observer))
                .Subscribe(bundles => this.assetBundle = bundles[0]);

            // Volume and pitch are reapplied every frame until this object is destroyed.
            this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    this.UpdateVolume();
                    this.UpdatePitch();
                });
            // Start finishes before this component's first Update, so the sources exist by the
            // first UpdateVolume call.
            this.SetupAudioSource();
        }
        #endregion

        /// <summary>
        /// Unloads the audio data of each cached clip that no channel holds and removes it from the
        /// cache, then asks Unity to free assets nothing references any more.
        /// </summary>
        public void UnloadUnusedAudioClip()
        {
            // 再生されていないオーディオクリップをアンロードする
            foreach (var audioClipName in new List<string>(this.audioClips.Keys))
            {
                // A clip counts as in use while it is assigned to a source, even if that source is
                // stopped.
                var isPlaying = false;
                foreach (var audioSource in this.audioSources)
                {
                    if (this.audioClips[audioClipName] == audioSource.clip)
                    {
                        isPlaying = true;
                        break;
                    }
                }

                // Unity's bool check is false for null or destroyed clips, so those entries stay
                // in the cache.
                if (!isPlaying && this.audioClips[audioClipName])
                {
                    this.audioClips[audioClipName].UnloadAudioData();
                    this.audioClips.Remove(audioClipName);
                }
            }

            // 未使用アセットを削除
            Resources.UnloadUnusedAssets();
        }
    }
}
