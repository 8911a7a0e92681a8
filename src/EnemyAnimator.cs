/*
 * Connects enemy state to a Unity Animator. InitializeAnimator must run first: it finds the
 * Animator, records every trigger parameter hash, checks for the optional rotation parameters and
 * wires the state machine behaviours. After that, FixedUpdate copies movement, grounded, death and
 * frozen state into parameters on every physics step. Attack methods reset triggers, set the
 * attack number and track whether an attack clip is playing through enter and exit behaviours.
 * State enter and exit short-name hashes are passed on to subscribers through two subjects.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Animatorを制御する
    /// </summary>
    public class EnemyAnimator : MonoBehaviour, IEnemyAnimator, IEnemyAttackAnimation, IEnemyAnimationStateObservable
    {
        /// <summary>
        /// Stays null until InitializeAnimator and is cleared again in OnDestroy; FixedUpdate
        /// checks for null, but the public setters and attack methods do not.
        /// </summary>
        private Animator animator;

        /// <summary>
        /// Parameter names are hashed once per instance, so each frame's Set calls skip string
        /// lookups.
        /// </summary>
        private readonly int deathId = Animator.StringToHash("Death");
        private readonly int frozenId = Animator.StringToHash("Frozen");
        private readonly int forwardSpeedId = Animator.StringToHash("ForwardSpeed");
        private readonly int rotateVelocityId = Animator.StringToHash("RotateVelocity");
        private readonly int rotateSpeedId = Animator.StringToHash("RotateSpeed");
        private readonly int groundedId = Animator.StringToHash("Grounded");
        private readonly int attackTriggerID = Animator.StringToHash("Attack");
        private readonly int attackStopTriggerID = Animator.StringToHash("AttackStop");
        private readonly int attackNoID = Animator.StringToHash("AttackNo");

        private readonly Subject<int> onStateEnter = new Subject<int>();
        private readonly Subject<int> onStateExit = new Subject<int>();

        /// <summary>
        /// Filled by InitializeAnimator with each Trigger-type parameter hash of the controller, so
        /// ResetAllTrigger can clear them without knowing their names.
        /// </summary>
        private readonly List<int> triggers = new List<int>(10);

        [Inject]
        private ILocomotorState locomotorState = null;
        [Inject]
        private IEnemyDeadState deadState = null;
        [Inject]
        private IEnemyFreezable enemyFreezable = null;
        [Inject]
        private IEnemyAttackTriggerGroupController attackTriggerGroupController = null;

        /// <summary>
        /// Set by attack-enter behaviours and cleared by attack-exit behaviours or either reset
        /// method.
        /// </summary>
        private bool isAttackAnimationPlaying = false;
        private bool hasRotateVelocityId = false;
        private bool hasRotateSpeedId = false;
        /// <summary>
        /// OnEnable can run before InitializeAnimator; this flag keeps behaviour wiring from
        /// touching a missing Animator.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// Animatorを初期化する
        /// </summary>
        /// <param name="modelObject">Animatorを取得するオブジェクト</param>
        public void InitializeAnimator(EnemyModel modelObject)
        {
            // When the model gives no Animator, the first one found among its children, inactive
            // ones included, is used.
            animator = modelObject.EnemyModelAnimator;
            if (animator == null)
            {
                animator = modelObject.GetComponentInChildren<Animator>(true);
            }

            foreach (var parameter in animator.parameters)
            {
                if (parameter.type == AnimatorControllerParameterType.Trigger)
                {
                    triggers.Add(parameter.nameHash);
                }
            }

            // The rotation parameters are optional in the controller, so FixedUpdate writes them
            // only when they exist.
            hasRotateVelocityId = HasParameter(rotateVelocityId);
            hasRotateSpeedId = HasParameter(rotateSpeedId);
            initialized = true;

            // Wiring here covers the first enable that came before initialization; later enables
            // wire again through OnEnable.
            ResetStateMachineBehavioures();
        }

        public void SetTrigger(int id) => animator.SetTrigger(id);
        public void ResetTrigger(int id) => animator.ResetTrigger(id);
        public void SetFloat(int id, float value) => animator.SetFloat(id, value);
        public void SetBool(int id, bool value) => animator.SetBool(id, value);

        private void OnEnable()
        {
            ResetStateMachineBehavioures();
        }

        private void ResetStateMachineBehavioures()
        {
            if (!initialized) return;

            //SMB
            foreach (var enter in animator.GetBehaviours<SMBEnemyAttackEnter>())
            {
                // Each subscription is tied to this component with AddTo, so it lasts until this
                // component is destroyed.
                enter.OnAttackEnter
                    .Subscribe(_ => isAttackAnimationPlaying = true)
                    .AddTo(this);
            }
            foreach (var exit in animator.GetBehaviours<SMBEnemyAttackExit>())
            {
                exit.OnAttackExit
                    .Subscribe(_ => isAttackAnimationPlaying = false)
                    .AddTo(this);
            }

            //ObservableStateMachineTrigger
            var triggers = animator.GetBehaviours<ObservableStateMachineTrigger>();
            // Only the state's short name hash is passed on, so subscribers must compare against
            // Animator.StringToHash of the bare state name.
            foreach (var trigger in triggers)
            {
                trigger.OnStateEnterAsObservable()
                    .Subscribe(info => onStateEnter.OnNext(info.StateInfo.shortNameHash))
                    .AddTo(this);
                trigger.OnStateExitAsObservable()
                    .Subscribe(info => onStateExit.OnNext(info.StateInfo.shortNameHash))
                    .AddTo(this);
            }

            // Both the enable and disable behaviours get the same trigger group controller, so the
            // states themselves switch attack hit triggers.
            foreach (var trigger in animator.GetBehaviours<SMBEnemyAttackTriggerDisable>())
            {
                trigger.SetTrigger(attackTriggerGroupController);
            }

            foreach (var trigger in animator.GetBehaviours<SMBEnemyAttackTriggerEnable>())
            {
                trigger.SetTrigger(attackTriggerGroupController);
            }
        }

        /// <summary>
        /// Completing the subjects ends outside subscriptions; clearing the animator makes any
        /// later FixedUpdate return early.
        /// </summary>
        private void OnDestroy()
        {
            onStateEnter.Dispose();
            onStateExit.Dispose();

            animator = null;
            locomotorState = null;
            deadState = null;
            enemyFreezable = null;
            attackTriggerGroupController = null;
        }

        /// <summary>
        /// Runs in physics steps to match the locomotion data. Example: RotateVelocity -30 sets
        /// RotateVelocity to -30 and RotateSpeed to 30, so RotateSpeed carries magnitude only.
        /// </summary>
        private void FixedUpdate()
        {
            if (animator == null) return;

            //入力値、行動状態の取得
            var speed = locomotorState.Velocity.magnitude;

            // ForwardSpeed gets the velocity magnitude, so movement direction is not passed on.
            animator.SetBool(groundedId, locomotorState.Grounded);
            animator.SetFloat(forwardSpeedId, speed);
            animator.SetBool(deathId, deadState.IsDead);
            animator.SetBool(frozenId, enemyFreezable.IsFrozen);
            if (hasRotateVelocityId)
            {
                animator.SetFloat(rotateVelocityId, locomotorState.RotateVelocity);
            }
            if (hasRotateSpeedId)
            {
                animator.SetFloat(rotateSpeedId, Math.Abs(locomotorState.RotateVelocity));
            }
        }

        /// <summary>
        /// Ignored while frozen or dead. All triggers are cleared first so no stale trigger
        /// competes with the attack. AttackNo is set before the Attack trigger fires, so the
        /// transition reads the new number.
        /// </summary>
        void IEnemyAttackAnimation.StartAttackAnimation(int attackNo)
        {
            if (enemyFreezable.IsFrozen || deadState.IsDead) return;

            ResetAllTrigger();
            animator.SetInteger(attackNoID, attackNo);
            animator.SetTrigger(attackTriggerID);
        }

        /// <summary>
        /// Clears every trigger found at initialization and also marks the attack as no longer
        /// playing.
        /// </summary>
        public void ResetAllTrigger()
        {
            foreach (var id in triggers)
            {
                animator.ResetTrigger(id);
            }
            isAttackAnimationPlaying = false;
        }

        bool IEnemyAttackAnimation.IsAttackAnimationPlaying() => isAttackAnimationPlaying;

        /// <summary>
        /// Narrower than ResetAllTrigger: only the attack and attack-stop triggers are cleared.
        /// </summary>
        public void ResetAttackAnimation()
        {
            animator.ResetTrigger(attackTriggerID);
            animator.ResetTrigger(attackStopTriggerID);
            isAttackAnimationPlaying = false;
        }

        public IObservable<int> OnStateEnter() => onStateEnter;
        public IObservable<int> OnStateExit() => onStateExit;

        /// <summary>
        /// Linear scan of the controller's parameters; used only at initialization.
        /// </summary>
        private bool HasParameter(int parameterHash)
        {
            foreach (var parameter in animator.parameters)
            {
                if (parameter.nameHash == parameterHash) return true;
            }
            return false;
        }
    }
}
