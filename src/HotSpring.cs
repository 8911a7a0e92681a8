/*
 * Runs a hot spring volume. Each non-trigger collider that enters or leaves gets a pooled splash
 * effect at the water surface. Player-tagged colliders with an IHotSpringApplicible are notified
 * on enter (with a sound) and on exit. Each non-trigger collider staying inside gets a pooled
 * trail that follows it. OnStay refills stayColliders every physics step, and a coroutine after
 * each fixed update returns the trails of colliders not reported that step, then clears the list.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UniRx;
using UniRx.Toolkit;
using UnityEngine;
using UnityEngine.Animations;

namespace Gardador.SBW
{
    /// <summary>
    /// 温泉クラス
    /// </summary>
    public class HotSpring : MonoBehaviour
    {
        public IHotSpringSettings Settings => settings;

        [SerializeField]
        private HotSpringSettings settings = default;

        [SerializeField]
        private TriggerEventObserver triggerEvent = default;

        [SerializeField]
        private ParticlePlayer enterEffectPrefab = default;

        [SerializeField]
        private PositionConstraint trailEffectPrefab = default;

        /// <summary>
        /// Used two ways: added to the spring's own y for splashes, and as an upward offset from
        /// the followed collider's position for trails.
        /// </summary>
        [SerializeField]
        private float waterSurfaceHeight = 0.75f;

        [SerializeField, SoundGroup]
        private string enterSE = "";

        /// <summary>
        /// Refilled by OnStay during a physics step and emptied after it; duplicates are harmless
        /// because only Contains is used.
        /// </summary>
        private List<Collider> stayColliders = new List<Collider>();
        /// <summary>
        /// Reused buffer, because entries cannot be removed from the dictionary while it is being
        /// enumerated.
        /// </summary>
        private List<Collider> removeList = new List<Collider>();

        private ParticleEffectPool enterEffectPool;
        private TrailEffectPool trailEffectPool;

        /// <summary>
        /// At most one trail per collider; the key is checked before renting.
        /// </summary>
        private Dictionary<Collider, PositionConstraint> trailEffectDictionary = new Dictionary<Collider, PositionConstraint>();


        void Awake()
        {
            enterEffectPool = new ParticleEffectPool(enterEffectPrefab, transform);
            // Uses UniRx PreloadAsync to fill the pool to 5 instances at 1 per frame; the empty
            // Subscribe is what starts it.
            enterEffectPool.PreloadAsync(5, 1).TakeUntilDestroy(this).Subscribe();

            trailEffectPool = new TrailEffectPool(trailEffectPrefab, transform);
            trailEffectPool.PreloadAsync(5, 1).TakeUntilDestroy(this).Subscribe();
        }


        void Start()
        {
            var enterObservable = triggerEvent.OnEnter.TakeUntilDestroy(this).Share();

            // The isTrigger filter skips other trigger volumes, so only solid colliders splash.
            enterObservable.Where(other => !other.isTrigger).Subscribe(other => SpawnEnterEffect(other.transform));

            enterObservable.Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    // Checks tag only, not isTrigger, so a Player-tagged trigger collider with the
                    // interface is notified too.
                    if (other.gameObject.TryGetComponent<IHotSpringApplicible>(out var applicible))
                    {
                        applicible.OnEnterHotSpring(this);
                        MasterAudio.PlaySoundAndForget(enterSE);
                    }
                });



            triggerEvent.OnStay.TakeUntilDestroy(this).Where(other => !other.isTrigger)
                .Subscribe(other =>
                {
                    stayColliders.Add(other);

                    if (!trailEffectDictionary.ContainsKey(other))
                    {
                        var instance = trailEffectPool.Rent();
                        var source = new ConstraintSource()
                        {
                            sourceTransform = other.transform,
                            weight = 1.0f,
                        };

                        // With waterSurfaceHeight 0.75, the trail sits 0.75 above the followed
                        // collider's position rather than at the spring's surface.
                        instance.translationOffset = Vector3.up * waterSurfaceHeight;
                        instance.Clear();
                        instance.AddSource(source);
                        instance.constraintActive = true;
                        trailEffectDictionary.Add(other, instance);
                    }
                });



            var exitObservable = triggerEvent.OnExit.TakeUntilDestroy(this).Share();

            exitObservable.Where(other => !other.isTrigger).Subscribe(other => SpawnEnterEffect(other.transform));

            exitObservable.Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    if (other.gameObject.TryGetComponent<IHotSpringApplicible>(out var applicible))
                    {
                        applicible.OnExitHotSpring();
                    }
                });


            // Runs the stale-trail sweep for the lifetime of this component.
            StartCoroutine(LateFixedUpdate());
        }

        /// <summary>
        /// WaitForFixedUpdate resumes after the physics step and its trigger callbacks, so
        /// stayColliders holds exactly the colliders reported in that step.
        /// </summary>
        private IEnumerator LateFixedUpdate()
        {
            var waiter = new WaitForFixedUpdate();

            while (true)
            {
                yield return waiter;

                foreach (var kvp in trailEffectDictionary)
                {
                    var other = kvp.Key;

                    // A collider that left, or was disabled, is not reported by OnStay and so
                    // loses its trail here.
                    if (!stayColliders.Contains(other))
                    {
                        removeList.Add(other);
                    }
                }

                foreach (var key in removeList)
                {
                    var effect = trailEffectDictionary[key];
                    // The constraint is switched off before the trail returns to the pool, so the
                    // pooled instance stops following.
                    effect.constraintActive = false;
                    trailEffectPool.Return(effect);

                    trailEffectDictionary.Remove(key);
                }
                removeList.Clear();


                // Emptied so the next step's OnStay calls alone decide which trails survive.
                stayColliders.Clear();
            }
        }

        private void SpawnEnterEffect(Transform target)
        {
            var pos = target.position;
            // Keeps the target's x and z but pins y to the surface.
            pos.y = transform.position.y + waterSurfaceHeight;

            var enterEffect = enterEffectPool.Rent();
            enterEffect.transform.position = pos;
            enterEffect.Play();
            // Returns the effect to the pool when it finishes. UniRx's pool deactivates instances
            // on return, which ends this subscription, so reused effects do not pile up handlers.
            enterEffect.OnFinished.TakeUntilDisable(enterEffect.gameObject).Subscribe(_ => enterEffectPool.Return(enterEffect));
        }


        /// <summary>
        /// エフェクトオブジェクト用のオブジェクトプール
        /// </summary>
        public class TrailEffectPool : ObjectPool<PositionConstraint>
        {
            private PositionConstraint prefab;
            private Transform parent;


            public TrailEffectPool(PositionConstraint prefab, Transform parent)
            {
                this.prefab = prefab;
                this.parent = parent;
            }


            /// <summary>
            /// Each new trail is created as a child of the hot spring.
            /// </summary>
            protected override PositionConstraint CreateInstance()
            {
                return Instantiate(prefab, parent);
            }
        }
    }
}
