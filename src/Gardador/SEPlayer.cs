/*
 * Loads sound-effect clips by name from an asset bundle and plays them either as one-shots on a
 * single shared AudioSource or on pooled AudioSources handed back through a holder. Start begins
 * the bundle load, builds the shared source and the pool, starts the per-frame volume sync and
 * queues the preloads. AsyncLoadAudioClip waits frame by frame until the bundle has arrived, so a
 * play call made before then is deferred rather than failing. AudioClips caches each loaded clip
 * until StopAndUnloadAudioClip drops every cached clip that was not preloaded. A stop issued while
 * a pooled play is still loading is parked in stopRequests and cancels that play once its load
 * finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UniRx;
using UniRx.Toolkit;
using UniRx.Triggers;
using UnityEngine;

namespace Gardador
{
    public class SEPlayer : SingletonMonoBehaviour<SEPlayer>
    {
        private static readonly string AssetBundleName = "se";

        [SerializeField] private GameObject seAudioSourcePool;
        [SerializeField] private string[] preLoadFileNames;

        /// <summary>
        /// Entries are added only by AsyncLoadAudioClip; the play methods index this dictionary
        /// only after that coroutine has finished.
        /// </summary>
        public Dictionary<string, AudioClip> AudioClips { get; private set; } =
            new Dictionary<string, AudioClip>();

        private float seMasterVolume = 1f;

        /// <summary>
        /// StopAndUnloadAudioClip skips these names, so preloaded clips stay cached.
        /// </summary>
        private HashSet<string> preLoadFileNameList = new HashSet<string>();
        /// <summary>
        /// Holders that were stopped before any AudioSource was assigned to them; PlayClipSet
        /// checks this set and removes the holder from it when the load completes.
        /// </summary>
        private HashSet<AudioSourceHolder> stopRequests = new HashSet<AudioSourceHolder>();
        /// <summary>
        /// Shared by every one-shot play, and also used as the template that the pool clones.
        /// </summary>
        private AudioSource oneShotAudioSources;
        private AudioSourcePool audioSourcePool;

        private AssetBundle assetBundle;

        /// <summary>
        /// A List rather than a set, so the same name can appear once for each recent play.
        /// </summary>
        private List<string> overlapFileList = new List<string>();

        public float SEMasterVolume
        {
            get => seMasterVolume;
            set
            {
                // Only the stored value changes here; pooled sources pick it up on the next frame
                // through UpdateVolume, and the shared source picks it up on its next play.
                if (seMasterVolume != value)
                {
                    seMasterVolume = value;
                }
            }
        }

        public void PlayOneShot(string fileName)
        {
            // The callback runs once the load coroutine finishes, which is immediate when the clip
            // is already cached; TakeUntilDestroy drops the play if this player is destroyed
            // first.
            Observable.FromCoroutine(() => AsyncLoadAudioClip(fileName))
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Volume and loop are reset on every play because other callers share this
                    // source.
                    oneShotAudioSources.volume = SEMasterVolume;
                    oneShotAudioSources.loop = false;
                    oneShotAudioSources.PlayOneShot(AudioClips[fileName]);
                });
        }

        public void PlayOneShotOverlap(string fileName, float interval, float overlapVolumeScale)
        {
            Observable.FromCoroutine(() => AsyncLoadAudioClip(fileName))
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    oneShotAudioSources.volume = SEMasterVolume;
                    oneShotAudioSources.loop = false;
                    // If the same name was played within the last interval seconds, the clip plays
                    // with volumeScale overlapVolumeScale. For example, with interval 0.2 and
                    // scale 0.5, a second call 0.1 s later plays at half of SEMasterVolume.
                    if (overlapFileList.Contains(fileName))
                    {
                        oneShotAudioSources.PlayOneShot(AudioClips[fileName], overlapVolumeScale);
                    }
                    else
                    {
                        oneShotAudioSources.PlayOneShot(AudioClips[fileName]);
                    }

                    // Each play adds its own entry and its timer removes one occurrence. Plays at
                    // 0 s and 0.1 s with interval 0.2 therefore keep the name listed until 0.3 s.
                    overlapFileList.Add(fileName);
                    Observable.Timer(TimeSpan.FromSeconds(interval))
                        .TakeUntilDestroy(this)
                        .Subscribe(__ => { overlapFileList.Remove(fileName); });
                });
        }

        public void PlayClipSet(string fileName, bool isLoop, Action<AudioSourceHolder> OnPlayStart,
            Action<AudioSourceHolder> OnPlay)
        {
            // The holder reaches the caller through OnPlayStart before loading starts, so the
            // caller can pass it to StopPlay while the clip is still loading.
            AudioSourceHolder holder = new AudioSourceHolder();
            OnPlayStart(holder);
            Observable.FromCoroutine(() => AsyncLoadAudioClip(fileName))
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // A stop that arrived during loading cancels this play. Removing the holder
                    // keeps the set from growing.
                    if (stopRequests.Contains(holder))
                    {
                        stopRequests.Remove(holder);
                        return;
                    }

                    // The rented source stays out of the pool until StopPlay or ReturnAudioSource
                    // gives it back.
                    holder.audioSource = audioSourcePool.Rent();
                    holder.audioSource.volume = SEMasterVolume;
                    holder.audioSource.loop = isLoop;
                    holder.audioSource.clip = AudioClips[fileName];

                    holder.audioSource.Play();

                    OnPlay(holder);
                });
        }

        public void StopPlay(AudioSourceHolder audioSourceHolder, bool isReturn = true)
        {
            // No source means the play is still loading, so the stop is recorded for PlayClipSet
            // to honour.
            if (audioSourceHolder.audioSource == null)
            {
                stopRequests.Add(audioSourceHolder);
                return;
            }

            // When the source counts as not playing, it is neither stopped nor returned here.
            if (!IsPlaying(audioSourceHolder.audioSource))
            {
                return;
            }

            audioSourceHolder.audioSource.Stop();
            // With isReturn false the caller keeps the stopped source and remains responsible for
            // returning it.
            if (isReturn)
            {
                audioSourcePool.Return(audioSourceHolder.audioSource);
            }
        }

        public void ReturnAudioSource(AudioSource audioSource)
        {
            audioSourcePool.Return(audioSource);
        }

        public bool IsPlaying(AudioSource audioSource)
        {
            // A source with time above zero counts as playing, so a paused source is treated as
            // active.
            return audioSource.isPlaying || audioSource.time > 0;
        }

        public AudioSource FindFromSourcePool(string fileName)
        {
            if (!AudioClips.ContainsKey(fileName))
            {
                return null;
            }

            AudioClip clip = AudioClips[fileName];
            // Searches every child of the pool object whether or not it is currently rented, and
            // returns the first child whose clip matches.
            foreach (Transform child in seAudioSourcePool.transform)
            {
                AudioSource audioSource = child.GetComponent<AudioSource>();
                if (audioSource.clip == clip)
                {
                    return audioSource;
                }
            }

            return null;
        }

        public void StopAndUnloadAudioClip()
        {
            audioSourcePool.Clear();
            stopRequests.Clear();
            overlapFileList.Clear();
            // The keys are copied because entries are removed inside the loop.
            foreach (string fileName in new List<string>(AudioClips.Keys))
            {
                // The Unity truthiness check skips clips that are null or destroyed, and those
                // entries stay in the dictionary.
                if (!preLoadFileNameList.Contains(fileName) && AudioClips[fileName])
                {
                    AudioClips[fileName].UnloadAudioData();
                    AudioClips.Remove(fileName);
                }
            }

            Resources.UnloadUnusedAssets();
        }

        public void LoadAudioClip(string fileName)
        {
            StartCoroutine(AsyncLoadAudioClip(fileName));
        }

        public IEnumerator AsyncLoadAudioClip(string fileName)
        {
            // This check and the one below are both needed: two loads of the same name can both
            // pass this first check, and the second check keeps the later one from adding a
            // duplicate key.
            if (AudioClips.ContainsKey(fileName))
            {
                yield break;
            }

            while (assetBundle == null)
            {
                yield return null;
            }

            var request = assetBundle.LoadAssetAsync<AudioClip>(fileName);
            yield return request;

            var clip = request.asset as AudioClip;
            if (!AudioClips.ContainsKey(fileName))
            {
                AudioClips.Add(fileName, clip);
            }
        }

        void SetupAudioSource()
        {
            // A temporary template object is cloned under this transform and then destroyed at the
            // end of the method. The clone is renamed to drop Unity's clone suffix.
            GameObject prefabGameObject = new GameObject("AudioSource", typeof(AudioSource));
            var currentAudioSource = Instantiate(prefabGameObject, transform);
            currentAudioSource.name = prefabGameObject.name;
            oneShotAudioSources = currentAudioSource.GetComponent<AudioSource>();
            oneShotAudioSources.volume = SEMasterVolume;
            oneShotAudioSources.loop = false;
            // Pooled sources are clones of the shared one-shot source, parented under
            // seAudioSourcePool, so they start with its settings.
            audioSourcePool = new AudioSourcePool(seAudioSourcePool.transform, oneShotAudioSources);

            this.OnDestroyAsObservable().Subscribe(_ => { audioSourcePool.Dispose(); });

            UnityEngine.Object.DestroyImmediate(prefabGameObject);
        }

        void PreLoad()
        {
            foreach (var fileName in preLoadFileNames)
            {
                LoadAudioClip(fileName);
                preLoadFileNameList.Add(fileName);
            }
        }

        void UpdateVolume()
        {
            // Each frame the target volume is SEMasterVolume, or 0 while timeScale is 0.
            // DistinctUntilChanged writes it only to children of seAudioSourcePool, and only when
            // it changes.
            this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Select(_ => Time.timeScale > 0 ? SEMasterVolume : 0)
                .DistinctUntilChanged()
                .Subscribe(volume =>
                {
                    foreach (Transform child in seAudioSourcePool.transform)
                    {
                        child.GetComponent<AudioSource>().volume = volume;
                    }
                });
        }


        void Start()
        {
            Observable.FromCoroutine<AssetBundle[]>(
                    (observer) => AssetBundleManager.LoadAssetBundle(AssetBundleName, observer))
                .Subscribe(bundles =>
                {
                    // Only the first returned bundle is used; until it is set, every
                    // AsyncLoadAudioClip call keeps waiting.
                    assetBundle = bundles[0];
                });

            // The pool and the shared source are created here, before any preload or play callback
            // can use them.
            SetupAudioSource();
            UpdateVolume();
            PreLoad();
        }

        #region pooling

        public class AudioSourcePool : ObjectPool<AudioSource>
        {
            private readonly AudioSource _prefab;

            private readonly Transform _parenTransform;

            public AudioSourcePool(Transform parenTransform, AudioSource prefab)
            {
                _parenTransform = parenTransform;
                _prefab = prefab;
            }

            /// <summary>
            /// Each new instance is a copy of the template placed under the parent transform.
            /// </summary>
            protected override AudioSource CreateInstance()
            {
                return UnityEngine.Object.Instantiate(_prefab, _parenTransform);
            }
        }

        #endregion

        /// <summary>
        /// The audioSource field stays null until PlayClipSet rents a source, and StopPlay relies
        /// on that.
        /// </summary>
        public class AudioSourceHolder
        {
            public AudioSource audioSource;

            /// <summary>
            /// These operators let code write if (holder) or !holder as a null test.
            /// </summary>
            public static bool operator true(AudioSourceHolder holder)
            {
                return holder != null;
            }

            public static bool operator false(AudioSourceHolder holder)
            {
                return holder == null;
            }

            public static bool operator !(AudioSourceHolder holder)
            {
                return holder == null;
            }
        }
    }
}
