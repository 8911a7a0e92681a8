/*
 * Drives one enemy's life cycle by switching between behaviour trees: spawn, idle, discover,
 * detected, lost, freeze, freeze recovery and dead. Only one tree is tracked as running at a time.
 * Start builds the model, the trees and the wrapper callbacks, then adds per-frame polls: while
 * idle plays, player detection starts discovery, and when the running tree stops playing, its
 * finish callback runs and idle resumes unless the enemy is dead. Hits enter through ApplyDamage,
 * which filters them, reduces health and publishes them to OnDamage subscribers. ApplyFreeze
 * accumulates freeze until the enemy is frozen. EnemyDeadDestroy either destroys the object or
 * releases it to its assigned pool, and OnSpawnFromObjectPool resets it for reuse.
 */
using System;
using System.Collections.Generic;
using Arbor;
using Arbor.BehaviourTree;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;
using UnityEngine.Pool;

namespace Gardador.SBW
{
    public class EnemyBehaviour : MonoBehaviour, IEnemyDamageObservable, IEnemyBehaviour, IEnemyDamageApplier,
        IEnemyModel, IEnemySummonable
    {
        [SerializeField] private float idleMoveSpeed = 4f;
        [SerializeField] private float detectedMoveSpeed = 6f;
        [SerializeField] private EnemyLocomotor locomotion;
        [SerializeField] private EnemyHealth hp;
        [SerializeField] private EnemyAnimator enemyAnimator;
        [SerializeField] private EnemyWrapper enemyWrapper;
        [SerializeField] private EnemyModel enemyModelPrefab;
        [SerializeField] private BehaviourTreeInstantiator idleBehavior;
        [SerializeField] private BehaviourTreeInstantiator detectedBehavior;
        [SerializeField] private bool ignoreDamage;
        [SerializeField] private BehaviourTreeInstantiator spawnBehavior;
        [SerializeField] private BehaviourTree discoverBehaviorPrefab;
        [SerializeField] private BehaviourTree lostBehaviorPrefab;
        [SerializeField] private BehaviourTreeInstantiator freezeBehavior;
        [SerializeField] private BehaviourTree freezeRecoveryBehaviorPrefab;
        [SerializeField] private BehaviourTreeInstantiator deadBehaviour;
        [SerializeField] private List<BehaviourTreeInstantiator> extendBehaviours;

        /// <summary>
        /// Emits each damage message that ApplyDamage accepts, after health has been reduced;
        /// disposed in OnDestroy.
        /// </summary>
        private readonly Subject<IEnemyDamageMessage> onDamage = new();
        /// <summary>
        /// Lets at most one positive-damage hit per frame through ApplyDamage.
        /// </summary>
        private readonly EnemyDamageMultiStageFilter damageMultiStageFilter = new();
        public bool IgnoreDamage { get => ignoreDamage; set => ignoreDamage = value; }

        /// <summary>
        /// runningBehavior is the tree SwitchBehaviourTree last played. The other three are clones
        /// made from prefabs in Start, and each is null when its prefab is unset.
        /// </summary>
        private BehaviourTree runningBehavior, discoverBehavior, lostBehavior, freezeRecoveryBehavior;
        private EnemyModel enemyModel;
        /// <summary>
        /// onFinishBehaviourTree runs when the finish poll in Start sees the running tree stop
        /// playing. onFinalizeBehaviourTree runs once, and is then cleared, when
        /// StopRunningBehavior stops the tree.
        /// </summary>
        private Action onFinishBehaviourTree, onFinalizeBehaviourTree;
        private DamageReciever damageReceiver;

        private EnemyBehaviour summonerFrom;

        /// <summary>
        /// Set at most once by AssignObjectPool; when non-null, EnemyDeadDestroy releases into it
        /// instead of destroying the object.
        /// </summary>
        private ObjectPool<EnemyBehaviour> assignedPool;

        [Inject] private IEnemyPlayerDetector playerDetector;
        [Inject] private ISnowBallSpawner snowBallSpawner;
        [Inject] private DiContainer container;
        [Inject] private IEnemyDamageCalculator damageCalculator;
        [Inject] private List<IEnemyInitializable> enemyInitializable;
        [Inject] private IEnemyDamageTriggerGroupController damageTriggerGroupDictionary;
        [Inject] private IEnemyDamageFilterEvaluator enemyDamageFilterEvaluator;
        [Inject] private IEnemyFreezeProcessor freezeProcessor;
        [Inject] private IEnemyDeadController deadState;
        [Inject] private IEnemyTransformFinder transformFinder;
        [Inject] private IAreaSequenceEvent areaSequenceEvent;

        /// <summary>
        /// initialized becomes true at the end of Start and selects the reset path in
        /// OnSpawnFromObjectPool. started is true while the enemy is active and is cleared by
        /// EnemyDeadDestroy, so teardown runs once per life.
        /// </summary>
        private bool initialized;
        private bool started;
        private SnowBallWrapper snowBallWrapper;

        /// <summary>
        /// When set before Start, Start completes all setup and then sends the enemy straight to
        /// EnemyDeadDestroy instead of playing the spawn tree.
        /// </summary>
        private bool instantiateFromPoolPreLoad;

        IObservable<IEnemyDamageMessage> IEnemyDamageObservable.OnDamage()
        {
            return onDamage;
        }

        Renderer IEnemyModel.ModelRenderer => enemyModel.EnemyModelRenderer;

        public IEnemyDeadController Dead => deadState;

        public IEnemyFreezable Freezable => freezeProcessor;

        public IEnemyTransformFinder TransformFinder => transformFinder;

        public bool Started => started;

        public void SetSummonFrom(EnemyBehaviour summonFrom)
        {
            summonerFrom = summonFrom;
        }

        EnemyBehaviour IEnemySummonable.SummonerFrom => summonerFrom;

        public void StartFitGround()
        {
            locomotion.StartFitGround();
        }

        /// <summary>
        /// Only the first assignment takes effect, so later calls add no second clear subscription.
        /// A clear signal runs EnemyDeadDestroy, which does nothing for an enemy that is not
        /// started, such as one already waiting in the pool.
        /// </summary>
        public void AssignObjectPool(ObjectPool<EnemyBehaviour> pool, IObservable<Unit> onClearPool)
        {
            if (assignedPool != null)
            {
                return;
            }

            assignedPool = pool;
            onClearPool.TakeUntilDestroy(this).Subscribe(_ => { EnemyDeadDestroy(); });
        }

        public void SetInstantiateFromPoolPreLoad()
        {
            instantiateFromPoolPreLoad = true;
        }

        public bool StandbyOnAssignedPool { get; private set; }

        /// <summary>
        /// Before Start has run, the object is only placed and activated, and Start then plays the
        /// spawn tree itself. After initialization, death, health, animator triggers, freeze state
        /// and any stuck snowball are reset. The enemy is then teleported and activated, and the
        /// spawn tree is replayed.
        /// </summary>
        public void OnSpawnFromObjectPool(Vector3 position, Quaternion rotation)
        {
            StandbyOnAssignedPool = false;

            if (!initialized)
            {
                transform.SetPositionAndRotation(position, rotation);
                gameObject.SetActive(true);
                return;
            }

            Dead.Revive();
            hp.Revive();
            enemyAnimator.ResetAllTrigger();
            snowBallWrapper = null;
            locomotion.StopFreeze();
            freezeProcessor.SetFreezeAmount(0);
            transform.SetPositionAndRotation(position, rotation);
            locomotion.StopAllLocomotionBehavior();
            locomotion.TeleportPositionAndRotation(position, rotation);

            gameObject.SetActive(true);

            started = true;
            SwitchBehaviourTree(spawnBehavior.Tree, null);
        }

        private void Start()
        {
            // The injected container is only needed to create the model as a child of this
            // transform, so the reference is dropped right after.
            enemyModel = container.InstantiatePrefabForComponent<EnemyModel>(enemyModelPrefab, transform.position,
                transform.rotation, transform);
            container = null;

            enemyAnimator.InitializeAnimator(enemyModel);

            // Immediate destruction requested through the dead controller goes through the same
            // teardown as a finished dead tree.
            Dead.SetImmediatelyDestroy(EnemyDeadDestroy);
            foreach (var initializable in enemyInitializable)
            {
                initializable.InitializeEnemy(gameObject);
            }

            idleBehavior.InstantiateBehaviourTree(transform, false);
            detectedBehavior.InstantiateBehaviourTree(transform, false);
            spawnBehavior.InstantiateBehaviourTree(transform, false);
            // These trees are cloned under this transform with playOnStart off, so they run only
            // when SwitchBehaviourTree plays them.
            discoverBehavior = CreateBehaviourTree(discoverBehaviorPrefab);
            lostBehavior = CreateBehaviourTree(lostBehaviorPrefab);
            freezeBehavior.InstantiateBehaviourTree(transform, false);
            freezeRecoveryBehavior = CreateBehaviourTree(freezeRecoveryBehaviorPrefab);
            deadBehaviour.InstantiateBehaviourTree(transform, false);
            damageReceiver = enemyWrapper.GetComponent<DamageReciever>();
            // The wrapper parent falls back to this object's parent when the wrapper has none of
            // its own. The three callbacks that follow handle damage while wrapped, shoot
            // requests, and the snowball the enemy is stuck in.
            enemyWrapper.Initialize(gameObject,
                enemyWrapper.WrapParent == null ? transform.parent : enemyWrapper.WrapParent,
                //DamageRecieve
                damage =>
                {
                    // A wrapped enemy that takes damage leaves the freeze. The running tree stops,
                    // the freeze amount and stuck snowball are cleared, and the damage goes
                    // through the DamageReciever. If the enemy survives, the freeze recovery tree
                    // plays.
                    if (deadState.IsDead)
                    {
                        return;
                    }

                    StopRunningBehavior();
                    locomotion.StopFreeze();
                    snowBallWrapper = null;
                    freezeProcessor.SetFreezeAmount(0);
                    damageReceiver.ApplyDamage(damage);
                    if (deadState.IsDead == false)
                    {
                        SwitchBehaviourTree(freezeRecoveryBehavior, null);
                    }
                },

                //ShootRequest
                () =>
                {
                    // Returns false without changes when the enemy cannot be frozen or is dead.
                    // Otherwise it fills the freeze amount to SnowBallCondition.HpMax, starts
                    // freeze locomotion, plays the freeze tree and reports true.
                    if (freezeProcessor.Freezable == false)
                    {
                        return false;
                    }

                    if (deadState.IsDead)
                    {
                        return false;
                    }

                    StopRunningBehavior();
                    freezeProcessor.SetFreezeAmount(SnowBallCondition.HpMax);
                    locomotion.StartFreeze();
                    SwitchBehaviourTree(freezeBehavior.Tree, null);
                    return true;
                },
                //StuckedSnowBall
                wrapper => { snowBallWrapper = wrapper; });

            // A normal death plays the dead tree and passes EnemyDeadDestroy as its finish
            // callback, so teardown happens once that tree stops playing.
            deadState.OnDeadAlways()
                .Where(state => state == EnemyDeadState.Normal)
                .TakeUntilDestroy(this)
                .Subscribe(_ => { SwitchBehaviourTree(deadBehaviour.Tree, EnemyDeadDestroy); });

            // An immediate death detaches the enemy from any snowball it is stuck in.
            deadState.OnDeadAlways()
                .Where(state => state == EnemyDeadState.Immediately)
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    if (snowBallWrapper != null)
                    {
                        snowBallWrapper.Remove(enemyWrapper);
                        snowBallWrapper = null;
                    }
                });

            // Detection is polled only on frames where the idle tree is playing; a detected player
            // who is not dead starts discovery.
            this.UpdateAsObservable()
                .Where(_ => idleBehavior.Tree.playState == PlayState.Playing)
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    var areaResult = playerDetector.RefreshDetectPlayer();
                    if (areaResult != null && areaResult.Condition.IsDead == false)
                    {
                        StartDiscover();
                    }
                });

            // Fires on frames where the running tree has stopped. The finish callback may start
            // another tree, and idle is played only if the enemy is alive and no tree is playing
            // afterwards. Example: discover ends, StartDetected plays the detected tree, the
            // recheck sees it playing, and idle is skipped.
            this.UpdateAsObservable()
                .Where(_ => runningBehavior != null)
                .Where(_ => runningBehavior.playState != PlayState.Playing)
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    onFinishBehaviourTree?.Invoke();
                    if (deadState.IsDead == false &&
                        (runningBehavior == null || runningBehavior.playState != PlayState.Playing))
                    {
                        SwitchBehaviourTree(idleBehavior.Tree, null);
                    }
                });

            foreach (var behaviour in extendBehaviours)
            {
                behaviour.InstantiateBehaviourTree(transform, true);
            }

            initialized = true;

            started = true;

            // A preloaded pool instance is fully set up but never plays its spawn tree; it goes
            // straight to the pool, or is destroyed if no pool is assigned.
            if (instantiateFromPoolPreLoad)
            {
                EnemyDeadDestroy();
                return;
            }

            SwitchBehaviourTree(spawnBehavior.Tree, null);
        }

        private void OnDestroy()
        {
            container = null;

            idleBehavior.Dispose();
            detectedBehavior.Dispose();
            spawnBehavior.Dispose();
            freezeBehavior.Dispose();
            deadBehaviour.Dispose();
            foreach (var behaviour in extendBehaviours)
            {
                behaviour.Dispose();
            }

            runningBehavior = null;
            discoverBehavior = null;
            lostBehavior = null;
            freezeRecoveryBehavior = null;

            onDamage.Dispose();
            enemyModel = null;
            onFinishBehaviourTree = null;
            onFinalizeBehaviourTree = null;
            damageReceiver = null;
            summonerFrom = null;

            assignedPool = null;
            snowBallSpawner = null;
            playerDetector = null;
            snowBallSpawner = null;
            container = null;
            damageCalculator = null;
            enemyInitializable = null;
            damageTriggerGroupDictionary = null;
            enemyDamageFilterEvaluator = null;
            freezeProcessor = null;
            deadState = null;
            transformFinder = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Discovery chain: the discover tree finishes into StartDetected, and the detected tree
        /// finishes into FinishDetected.
        /// </summary>
        private void StartDiscover()
        {
            SwitchBehaviourTree(discoverBehavior, StartDetected);
        }

        private void StartDetected()
        {
            SwitchBehaviourTree(detectedBehavior.Tree, FinishDetected);
        }

        /// <summary>
        /// A live player replays the detected tree with the same finish callback, so the chase
        /// loops. A dead player returns to idle. No player plays the lost tree, whose end the
        /// finish poll turns into idle.
        /// </summary>
        private void FinishDetected()
        {
            var result = playerDetector.RefreshDetectPlayer();
            if (result != null)
            {
                if (result.Condition.IsDead == false)
                {
                    RestartRunningBehaviourTree();
                }
                else
                {
                    SwitchBehaviourTree(idleBehavior.Tree, null);
                }
            }
            else
            {
                SwitchBehaviourTree(lostBehavior, null);
            }
        }

        /// <summary>
        /// isHit stays false unless every gate passes, in this order: ignore flag, frozen, dead,
        /// the per-frame filter, then the injected filters. The per-frame filter records the frame
        /// before the injected filters run, so a hit they reject still uses up that frame.
        /// </summary>
        public void ApplyDamage(IEnemyDamageMessage damageMassage, out bool isHit)
        {
            isHit = false;

            if (ignoreDamage) return;
            if (freezeProcessor.IsFrozen) return;
            if (deadState.IsDead) return;


            if (damageMultiStageFilter.UpdateDamageApplicable(damageMassage) == false)
                return;

            if (enemyDamageFilterEvaluator.EvaluateDamageApplicableAllFilters(damageMassage) == false)
                return;

            ReactionDamage(damageMassage);
            onDamage.OnNext(damageMassage);

            isHit = true;
        }

        /// <summary>
        /// Health drops by the calculator's result, which has run the raw amount through every
        /// registered modifier.
        /// </summary>
        protected void AcceptHealthDamage(IEnemyDamageMessage damageMessage)
        {
            var amount = damageCalculator.CalculateDamage(damageMessage);
            hp.Sub(amount);
        }

        /// <summary>
        /// A message whose Damage is null changes no health. ApplyDamage still publishes that
        /// message and reports a hit.
        /// </summary>
        protected void ReactionDamage(IEnemyDamageMessage damageMessage)
        {
            if (damageMessage == null) return;
            if (damageMessage.Damage == null) return;
            if (ignoreDamage) return;
            if (freezeProcessor.IsFrozen) return;

            AcceptHealthDamage(damageMessage);
        }

        /// <summary>
        /// Freeze builds up only while the enemy is freezable, alive and not yet frozen. On the
        /// call that makes it frozen, the running tree stops and freeze locomotion starts. A
        /// snowball spawned at the enemy's position with its freeze resistance wraps the enemy, and
        /// the freeze tree plays.
        /// </summary>
        public void ApplyFreeze(float freezeAmount)
        {
            if (freezeProcessor.Freezable == false)
            {
                return;
            }

            if (deadState.IsDead || freezeProcessor.IsFrozen)
            {
                return;
            }

            freezeProcessor.AddFreezeAmount(freezeAmount);

            if (freezeProcessor.IsFrozen == false)
            {
                return;
            }

            StopRunningBehavior();
            locomotion.StartFreeze();
            snowBallSpawner.Spawn(transform.position, Quaternion.identity, freezeProcessor.FreezeResistance)
                .gameObject.GetComponent<SnowBallWrapper>().Add(enemyWrapper);
            SwitchBehaviourTree(freezeBehavior.Tree, null);
        }

        /// <summary>
        /// The started guard makes repeated calls do nothing until the next spawn. The running tree
        /// is stopped directly, so no finalize callback runs. Without a pool the object is
        /// destroyed; with one it is marked standby and released.
        /// </summary>
        private void EnemyDeadDestroy()
        {
            if (started == false)
            {
                return;
            }

            locomotion.StopAllLocomotionBehavior();
            if (runningBehavior != null)
            {
                runningBehavior.Stop();
                runningBehavior = null;
            }

            started = false;

            if (assignedPool == null)
            {
                Destroy(gameObject);
                return;
            }

            StandbyOnAssignedPool = true;
            assignedPool.Release(this);
        }

        public BehaviourTree CreateBehaviourTree(BehaviourTree prefab)
        {
            return CreateBehaviourTreeInner(prefab, false);
        }

        /// <summary>
        /// A null prefab yields null. Otherwise the clone is parented to this transform.
        /// </summary>
        private BehaviourTree CreateBehaviourTreeInner(BehaviourTree prefab, bool playOnStart = false)
        {
            if (prefab == null)
            {
                return null;
            }

            var tree = Instantiate(prefab, transform);
            tree.playOnStart = playOnStart;
            return tree;
        }


        /// <summary>
        /// Replays the current tree with its current finish callback. Because the tree is
        /// unchanged, SwitchBehaviourTree leaves locomotion running.
        /// </summary>
        private void RestartRunningBehaviourTree()
        {
            SwitchBehaviourTree(runningBehavior, onFinishBehaviourTree);
        }

        /// <summary>
        /// Stops the tree and runs its finalize callback once, but leaves runningBehavior set;
        /// SwitchBehaviourTree replaces it afterwards.
        /// </summary>
        private void StopRunningBehavior()
        {
            if (runningBehavior != null)
            {
                runningBehavior.Stop();
                if (onFinalizeBehaviourTree != null)
                {
                    onFinalizeBehaviourTree();
                    onFinalizeBehaviourTree = null;
                }
            }
        }

        /// <summary>
        /// The finish callback is stored before anything else. The current tree is stopped with its
        /// finalize callback. Move speed is set for the idle or detected tree, and the dead tree
        /// disables all damage triggers. Locomotion is stopped only when the tree actually changes.
        /// A null nextTree plays nothing and is ignored by the finish poll.
        /// </summary>
        public void SwitchBehaviourTree(BehaviourTree nextTree, Action onFinish, Action onFinalize = null)
        {
            onFinishBehaviourTree = onFinish;

            if (gameObject == null)
            {
                return;
            }

            StopRunningBehavior();

            if (nextTree == idleBehavior.Tree)
            {
                locomotion.SetDefaultSpeed(idleMoveSpeed);
            }

            if (nextTree == detectedBehavior.Tree)
            {
                locomotion.SetDefaultSpeed(detectedMoveSpeed);
            }

            if (nextTree == deadBehaviour.Tree)
            {
                damageTriggerGroupDictionary.DisableAllTrigger();
            }

            if (nextTree != runningBehavior)
            {
                locomotion.StopAllLocomotionBehavior();
            }

            if (nextTree != null)
            {
                nextTree.Play();
            }

            onFinalizeBehaviourTree = onFinalize;
            runningBehavior = nextTree;
        }
    }
}
