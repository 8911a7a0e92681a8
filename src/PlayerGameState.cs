/*
 * Drives a player character through its movement and action states with an ImtStateMachine whose
 * context is this MonoBehaviour. Callers push StateEvent values through SendEvent, Awake maps
 * every event to an any-state transition, and Unity's Update ticks the machine once per frame.
 * Each nested state's Enter sets the controller mode, rewrites the per-action enable flags through
 * actionBehaviour, and plays an Animancer transition fetched by string key from transitionHolder.
 * Most states' Update polls a collaborator (grounded flag, an action's running flag, or a clip's
 * normalized time) and sends the next event itself, giving chains such as Jumping → Falling →
 * Landing → Locomotion. Many Exit hooks cancel the action their state owned or restore flags.
 */
using System;
using System.Collections;
using Animancer;
using DarkTonic.MasterAudio;
using IceMilkTea.Core;
using UnityEngine;
using UnityEngine.Serialization;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーの状態を管理するステートマシン
    /// </summary>
    public class PlayerGameState : MonoBehaviour
    {
        /// <summary>
        /// Source of every animation. Each state asks it for a transition by string key, so every
        /// key used below has to be available from it.
        /// </summary>
        [SerializeField]
        private AnimancerTransitionHolder transitionHolder;

        /// <summary>
        /// Character movement controller. Each state's Enter sets its mode (Locomotion,
        /// GravityOnly, Ignore or Freeze), and several states poll its IsGrounded, Velocity or
        /// HorizontalSpeed to decide when to leave.
        /// </summary>
        [SerializeField]
        private PlayerCharacterController controller;

        /// <summary>
        /// JumpAnimationIndex selects one of three entries in the Jump, Falling and Landing key
        /// arrays. It has to stay in 0..2, or the array lookup throws IndexOutOfRangeException.
        /// IsOnJumping going false ends JumpingState.
        /// </summary>
        [SerializeField]
        private PlayerJumpAction jumpAction;

        /// <summary>
        /// Cancelled on leaving DribbleState and on entering Dead, Damage and KnockBack. Its
        /// IsOnDribble flag ends DribbleState.
        /// </summary>
        [SerializeField]
        private PlayerDribbleAction dribbleAction;

        /// <summary>
        /// IsOnAim.Value going false ends AimState. Cancel is called on leaving aim and on entering
        /// Dead, Damage and KnockBack.
        /// </summary>
        [SerializeField]
        private PlayerAim playerAim;

        /// <summary>
        /// Played and waited on by DrillKickState's coroutine. BallRollingState and
        /// DrillKickState's Stop halt it.
        /// </summary>
        [SerializeField]
        private PlayerDrillKick drillKick;

        /// <summary>
        /// Read only by BallRollingState: IsPlayable picks the rolling clip at entry, and IsOnBall
        /// going false ends the state.
        /// </summary>
        [SerializeField]
        private PlayerWrapper wrapper;

        /// <summary>
        /// GaugeChargeState stays while IsOnCharging is true and cancels the charge on exit.
        /// </summary>
        [SerializeField]
        private PlayerGaugeCharger gaugeCharger;

        /// <summary>
        /// MoveEffect is resumed on entering Locomotion, Step and Dribble and paused on their exit.
        /// SpinEffect is null-checked wherever it is used; MoveEffect is not.
        /// </summary>
        [SerializeField]
        private PlayerEffects effects;

        /// <summary>
        /// StepDirection picks the step clip, and IsOnSteping ends StepState, whose Exit calls
        /// Stop.
        /// </summary>
        [SerializeField]
        private PlayerStepAction stepAction;
        
        /// <summary>
        /// KnockBackState returns to locomotion once IsOnKnockBack is false.
        /// </summary>
        [SerializeField]
        private PlayerKnockBacker knockBacker;

        /// <summary>
        /// Invincibility is switched on in the Enter of InOperableState and BallRollingState and
        /// off again in their Exit.
        /// </summary>
        [Inject]
        private IPlayerConditionSetter condition;

        [Inject]
        private IPlayerCharacterModel characterModel;

        /// <summary>
        /// Re-read on every LocomotionState frame, so stepping on or off ice swaps the locomotion
        /// clip while the state runs.
        /// </summary>
        [Inject]
        private IPlayerSkatingCondition skatingCondition;

        /// <summary>
        /// Per-action enable flags. Each Enter rewrites the flags for its state, and any flag an
        /// Enter leaves out keeps the value the previous state gave it.
        /// </summary>
        [Inject]
        private IPlayerActionBehaviourSetter actionBehaviour;

        /// <summary>
        /// Resolved through the model on every access rather than cached, so states play on
        /// whatever animator the model currently holds.
        /// </summary>
        private AnimancerComponent Animator => characterModel.Model.Animator;

        /// <summary>
        /// Created in Awake, so calling SendEvent before Awake would hit a null reference.
        /// </summary>
        private ImtStateMachine<PlayerGameState> stateMachine;

        /// <summary>
        /// Event ids cast to int for the machine. Each value is registered once in Awake; OnReset
        /// and OnInOperable share InOperableState but are treated differently by DeadState's guard.
        /// </summary>
        public enum StateEvent
        {
            OnReset,
            OnInOperable,
            OnLocomotion,
            OnJump,
            OnKick,
            OnDamage,
            OnDead,
            OnDrillKick,
            OnAim,
            OnEnterBall,
            OnBackFlip,
            OnGaugeCharge,
            OnStartFalling,
            OnLanding,
            OnStep,
            OnDribble,
            OnKnockBack,
        }

        public void SendEvent(StateEvent stateEvent, bool withForce = false)
        {
            // The event only takes effect on the state machine's next Update. Pass
            // withForce to switch states inside this call rather than on the next frame's
            // Update.
            stateMachine.SendEvent((int) stateEvent);

            if (withForce)
            {
                stateMachine.Update();
            }
        }

        /// <summary>
        /// Registers every event as an any-state transition, so any state can move to any other on
        /// the matching event. The only restriction in this class is DeadState's GuardEvent.
        /// </summary>
        private void Awake()
        {
            // Passing the component as context is how the nested states reach its private fields
            // through Context.
            stateMachine = new ImtStateMachine<PlayerGameState>(this)
            {
                AllowRetransition = true
            };

            // Both events lead to the same state, but DeadState only lets OnReset through, so
            // reset is the one way out of death.
            stateMachine.AddAnyTransition<InOperableState>((int) StateEvent.OnReset);
            stateMachine.AddAnyTransition<InOperableState>((int) StateEvent.OnInOperable);
            stateMachine.AddAnyTransition<LocomotionState>((int) StateEvent.OnLocomotion);
            stateMachine.AddAnyTransition<KickState>((int) StateEvent.OnKick);
            stateMachine.AddAnyTransition<JumpingState>((int) StateEvent.OnJump);
            stateMachine.AddAnyTransition<DamageState>((int) StateEvent.OnDamage);
            stateMachine.AddAnyTransition<DeadState>((int) StateEvent.OnDead);
            stateMachine.AddAnyTransition<DrillKickState>((int) StateEvent.OnDrillKick);
            stateMachine.AddAnyTransition<AimState>((int) StateEvent.OnAim);
            stateMachine.AddAnyTransition<BallRollingState>((int) StateEvent.OnEnterBall);
            stateMachine.AddAnyTransition<BackFlipState>((int) StateEvent.OnBackFlip);
            stateMachine.AddAnyTransition<GaugeChargeState>((int) StateEvent.OnGaugeCharge);
            stateMachine.AddAnyTransition<FallingState>((int) StateEvent.OnStartFalling);
            stateMachine.AddAnyTransition<LandingState>((int) StateEvent.OnLanding);
            stateMachine.AddAnyTransition<StepState>((int) StateEvent.OnStep);
            stateMachine.AddAnyTransition<DribbleState>((int) StateEvent.OnDribble);
            stateMachine.AddAnyTransition<KnockBackState>((int) StateEvent.OnKnockBack);

            // The player starts in InOperableState: invincible, with every action disabled and
            // zero velocity, until an event such as OnLocomotion arrives.
            stateMachine.SetStartState<InOperableState>();
        }

        private void Update()
        {
            // Ticks the machine once per frame. Queued events are applied here and the current
            // state's Update runs here.
            stateMachine.Update();
        }

        /// <summary>
        /// Airborne state entered when LocomotionState loses ground or JumpingState's jump ends. It
        /// hands over to LandingState on ground contact, with IceShot and DrillKick usable in the
        /// air.
        /// </summary>
        public class FallingState : ImtStateMachine<PlayerGameState>.State
        {
            /// <summary>
            /// Indexed by jumpAction.JumpAnimationIndex, in step with JumpTransitions and
            /// LandingTransitions, so a jump, its fall and its landing use the same variant number.
            /// </summary>
            private static readonly string[] FallingTransitions = new[]
            {
                "Falling01",
                "Falling02",
                "Falling03",
            };

            protected internal override void Enter()
            {
                Context.controller.SetState(PlayerCharacterController.State.Locomotion);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, true);

                var index = Context.jumpAction.JumpAnimationIndex;
                var transitionKey = FallingTransitions[index];
                var transition = Context.transitionHolder.GetTransition(transitionKey);
                // Skipping Play when the clip already runs keeps a re-entry into this state from
                // restarting the fall animation.
                if (!Context.Animator.IsPlaying(transition))
                {
                    Context.Animator.Play(transition);
                }
            }

            protected internal override void Update()
            {
                // LandingState then picks its clip with the same JumpAnimationIndex.
                if (Context.controller.IsGrounded)
                {
                    StateMachine.SendEvent((int)StateEvent.OnLanding);
                }
            }
        }

        /// <summary>
        /// Idle, invincible holding state used at start and on reset: all actions off, motion
        /// zeroed, and the locomotion blend held at zero.
        /// </summary>
        public class InOperableState : ImtStateMachine<PlayerGameState>.State
        {
            protected internal override void Enter()
            {
                Context.controller.SetState(PlayerCharacterController.State.GravityOnly);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);
                Context.condition.SetInvincible(true);

                // The cast requires the "Locomotion" transition to be a
                // Float1ControllerTransitionAsset.UnShared; any other type throws
                // InvalidCastException here.
                var transition = (Float1ControllerTransitionAsset.UnShared) Context.transitionHolder.GetTransition("Locomotion");
                Context.Animator.Play(transition);
                // Set after Play because the UnShared transition's State is the one created when
                // it is played. A value of 0 is what LocomotionState would feed for a character
                // standing still.
                transition.State.Parameter = 0f;
                
                // Clearing both horizontal and jump velocity stops any movement carried over from
                // the previous state before the player is held.
                Context.controller.SetVelocity(Vector3.zero);
                Context.controller.SetJumpVelocity(0f);
            }

            protected internal override void Exit()
            {
                // Paired with SetInvincible(true) in Enter, so invincibility lasts exactly as long
                // as this state is current.
                Context.condition.SetInvincible(false);
            }
        }

        /// <summary>
        /// Grounded free-movement state with every action except DrillKick enabled. It drives the
        /// locomotion blend from horizontal speed each frame and moves to FallingState when ground
        /// is lost.
        /// </summary>
        public class LocomotionState : ImtStateMachine<PlayerGameState>.State
        {
            /// <summary>
            /// Stored by ResetAnimation so UpdateAnimation writes the speed into the transition
            /// chosen this frame.
            /// </summary>
            private ITransition locomotionTransition;

            protected internal override void Enter()
            {
                Context.controller.SetState(PlayerCharacterController.State.Locomotion);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);
                // Paired with Pause in Exit, so the move effect runs only while this state is
                // current.
                Context.effects.MoveEffect.Resume();

                ResetAnimation();
                
            }

            protected internal override void Exit()
            {
                Context.effects.MoveEffect.Pause();
            }

            protected internal override void Update()
            {
                // ResetAnimation runs before UpdateAnimation, so an ice change takes effect before
                // the speed is written. Its IsPlaying check keeps an unchanged choice from
                // restarting the clip.
                ResetAnimation();
                UpdateAnimation();

                // Leaving the ground queues OnStartFalling, which moves the player to
                // FallingState.
                if (!Context.controller.IsGrounded)
                {
                    StateMachine.SendEvent((int)StateEvent.OnStartFalling);
                    return;
                    
                }
            }

            private void ResetAnimation()
            {
                var animator = Context.Animator;
                
                // Unity null check. With no animator, the stored transition is left as it was.
                if (animator == null)
                {
                    return;
                }

                // Chosen anew on every call, so the animation follows skating changes while the
                // state is active.
                var transitionKey = Context.skatingCondition.IsOnSkating
                    ? "LocomotionOnIce"
                    : "Locomotion";

                locomotionTransition = Context.transitionHolder.GetTransition(transitionKey);
                if (!animator.IsPlaying(locomotionTransition))
                {
                    animator.Play(locomotionTransition);
                }
            }

            private void UpdateAnimation()
            {
                // Feeds horizontal speed straight in as the blend parameter; a speed of 3 sets
                // Parameter to 3. Both locomotion keys must be
                // Float1ControllerTransitionAsset.UnShared for this cast to succeed.
                var horizontalSpeed = Context.controller.HorizontalSpeed;
                ((Float1ControllerTransitionAsset.UnShared) locomotionTransition).State.Parameter = horizontalSpeed;
            }
        }

        /// <summary>
        /// Airborne state for an active jump. It plays one of three jump clips, stays while
        /// jumpAction reports a jump, then hands over to FallingState.
        /// </summary>
        public class JumpingState : ImtStateMachine<PlayerGameState>.State
        {
            private static readonly string[] JumpTransitions = new[]
            {
                "Jump01",
                "Jump02",
                "Jump03",
            };
            
            protected internal override void Enter()
            {
                Context.controller.SetState(PlayerCharacterController.State.Locomotion);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, true);
                // Started here and paused in Exit, so the jump effect lasts only while this state
                // is current.
                Context.effects.PlayJumpEffect();

                var index = Context.jumpAction.JumpAnimationIndex;
                var transitionKey = JumpTransitions[index];
                var transition = Context.transitionHolder.GetTransition(transitionKey);
                Context.Animator.Play(transition);
            }

            protected internal override void Exit()
            {
                // Runs on every exit: after the jump has ended and OnStartFalling moved on, and
                // also when an event such as OnDamage interrupts mid-air.
                Context.jumpAction.Cancel();
                Context.effects.PauseJumpEffect();
            }

            protected internal override void Update()
            {
                // Stays while the jump action runs; once it stops, falling takes over.
                if (Context.jumpAction.IsOnJumping)
                {
                    return;
                }
                
                StateMachine.SendEvent((int)StateEvent.OnStartFalling);
            }
        }

        /// <summary>
        /// Plays the kick clip once with the controller on gravity only and all actions off, then
        /// returns to locomotion when the clip completes.
        /// </summary>
        public class KickState : ImtStateMachine<PlayerGameState>.State
        {
            /// <summary>
            /// The Animancer state returned by Play, kept so Update can read its normalized time.
            /// </summary>
            private AnimancerState kickState;

            protected internal override void Enter()
            {
                Context.controller.SetState(PlayerCharacterController.State.GravityOnly);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);

                var transition = Context.transitionHolder.GetTransition("Kick");
                kickState = Context.Animator.Play(transition);
            }

            protected internal override void Exit()
            {
                // Exit runs before the next state's Enter, so this re-enable holds only if the
                // next Enter leaves DrillKick alone. LocomotionState, for one, turns it off again.
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, true);
            }

            protected internal override void Update()
            {
                // At speed 1, NormalizedTime reaches 1 at the end of one play-through; a 0.8 s
                // clip finishes after 0.8 s. So the state lasts exactly one kick.
                if (kickState.NormalizedTime >= 1f)
                {
                    StateMachine.SendEvent((int)StateEvent.OnLocomotion);
                }
            }
        }

        /// <summary>
        /// Terminal state. It cancels aim and dribble, tells the controller the player died,
        /// disables every action and plays the death clip. It has no Update or Exit of its own.
        /// </summary>
        public class DeadState : ImtStateMachine<PlayerGameState>.State
        {
            protected internal override void Enter()
            {
                Context.playerAim.Cancel();
                Context.dribbleAction.Cancel();

                Context.controller.Dead();
                Context.controller.SetState(PlayerCharacterController.State.GravityOnly);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);

                var transition = Context.transitionHolder.GetTransition("Dead");
                Context.Animator.Play(transition);
            }

            /// <summary>
            /// In this state machine, returning true blocks an event, so every event except OnReset
            /// is ignored while dead. That includes OnInOperable, even though it leads to the same
            /// InOperableState.
            /// </summary>
            protected internal override bool GuardEvent(int eventId)
            {
                if (eventId == (int)StateEvent.OnReset)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Stun reaction. It cancels aim and dribble, zeroes velocity, disables all actions and
        /// plays a stun clip, returning to locomotion when the clip ends.
        /// </summary>
        public class DamageState : ImtStateMachine<PlayerGameState>.State
        {
            private AnimancerState stunState;

            protected internal override void Enter()
            {
                Context.dribbleAction.Cancel();
                Context.playerAim.Cancel();

                Context.controller.SetVelocity(Vector3.zero);
                Context.controller.SetState(PlayerCharacterController.State.GravityOnly);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);

                // The clip is chosen once at entry: a player in the air gets StunnedOnAir even if
                // they land before the clip ends.
                var stateKey = "StunnedByLight";
                if (!Context.controller.IsGrounded)
                {
                    stateKey = "StunnedOnAir";
                }

                var transition = Context.transitionHolder.GetTransition(stateKey);
                stunState = Context.Animator.Play(transition);
            }

            protected internal override void Exit()
            {
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, true);
            }

            protected internal override void Update()
            {
                // Same end test as KickState: one full play-through of the stun clip.
                if (stunState.NormalizedTime >= 1f)
                {
                    StateMachine.SendEvent((int)StateEvent.OnLocomotion);
                }
            }
        }

        /// <summary>
        /// Runs the drill kick as a coroutine: a start clip, a looping clip while drillKick plays,
        /// then a landing clip. After the landing, movement comes back and the state returns to
        /// locomotion.
        /// </summary>
        public class DrillKickState : ImtStateMachine<PlayerGameState>.State
        {
            /// <summary>
            /// Holds the coroutine subscription. Exit clears it, which stops the coroutine if the
            /// state is left early; Clear rather than Dispose leaves the container usable for the
            /// next entry.
            /// </summary>
            private CompositeDisposable disposables = new CompositeDisposable();
           
            /// <summary>
            /// Seconds the landing clip plays before Jump and Locomotion control are given back.
            /// </summary>
            private float landWait = 0.1f;

            protected internal override void Enter()
            {
                // The controller stays in Ignore mode through the start clip, the loop and the
                // first landWait seconds of landing. The coroutine sets Locomotion afterwards.
                Context.controller.SetState(PlayerCharacterController.State.Ignore);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.effects.SpinEffect?.Resume();

                // FromCoroutine runs PlayDrillKick only once subscribed. The subscription goes
                // into disposables so Exit can stop it.
                Observable.FromCoroutine(PlayDrillKick)
                    .Subscribe()
                    .AddTo(disposables);
            }

            protected internal override void Exit()
            {
                // Because Exit calls Stop too, an interrupted kick (for example OnDamage mid-loop)
                // still stops drillKick, resets the model rotation and pauses the spin effect. On
                // the normal path Stop therefore runs twice.
                Stop();
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, true);
                disposables.Clear();
            }

            private IEnumerator PlayDrillKick()
            {
                var animator = Context.Animator;

                var startTransition = Context.transitionHolder.GetTransition("DrillKickStart");
                var startState = animator.Play(startTransition);

                // WaitUntil is checked once per frame, so the loop clip starts on the first frame
                // the start clip has finished.
                yield return new WaitUntil(() => startState.NormalizedTime >= 1f);

                var loopTransition = Context.transitionHolder.GetTransition("DrillKickLooping");
                animator.Play(loopTransition);
                // The kick starts together with the looping clip, and its IsPlaying decides how
                // long the loop lasts.
                Context.drillKick.Play();

                yield return new WaitWhile(() => Context.drillKick.IsPlaying);
                // Ends the kick before the landing clip, putting the model's local rotation back
                // to identity.
                Stop();

                var landingTransition = Context.transitionHolder.GetTransition("DrillKickLanding");
                var landingState = animator.Play(landingTransition);

                yield return new WaitForSeconds(landWait);

                // Only Jump and the controller mode are restored here. The other actions stay off
                // until the next state's Enter.
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, true);
                Context.controller.SetState(PlayerCharacterController.State.Locomotion);
                var controller = Context.controller;

                // Ends on whichever comes first: the landing clip finishing, or horizontal speed
                // reaching 0.1. Y is ignored, so velocity (0.06, -5, 0.08) gives a horizontal
                // sqrMagnitude of 0.0036 + 0.0064 = 0.01, equal to 0.1² = 0.01, and the loop
                // breaks.
                while (true)
                {
                    if (landingState.NormalizedTime >= 1f)
                    {
                        break;
                    }
                    
                    var moveThreshold = 0.1f;        
                    var h = Vector3.Scale(controller.Velocity, new Vector3(1f, 0f, 1f));
                    if (Mathf.Pow(moveThreshold, 2f) <= h.sqrMagnitude)
                    {
                        break;
                    }

                    yield return null;
                }

                // OnLocomotion leads to Exit, which clears disposables; by then this coroutine has
                // reached its end.
                StateMachine.SendEvent((int)StateEvent.OnLocomotion);
            }

            /// <summary>
            /// Undoes what the loop phase set up: it stops the kick, puts the animator's transform
            /// back to identity local rotation, and pauses the spin effect if there is one.
            /// </summary>
            private void Stop()
            {
                Context.drillKick.Stop();
                Context.Animator.transform.localRotation = Quaternion.identity;
                Context.effects.SpinEffect?.Pause();
            }
        }

        /// <summary>
        /// Aiming state held while playerAim reports aiming, with Exit cancelling the aim whatever
        /// caused the exit. Kick is not set here and keeps the value the previous state gave it.
        /// </summary>
        public class AimState : ImtStateMachine<PlayerGameState>.State
        {
            protected internal override void Enter()
            {
                Context.controller.SetState(PlayerCharacterController.State.GravityOnly);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);

                var transition = Context.transitionHolder.GetTransition("Aim");
                Context.Animator.Play(transition);
            }

            protected internal override void Exit()
            {
                Context.playerAim.Cancel();
            }

            protected internal override void Update()
            {
                // Read through .Value once per frame rather than subscribed to.
                if (Context.playerAim.IsOnAim.Value == false)
                {
                    StateMachine.SendEvent((int)StateEvent.OnLocomotion);
                }
            }
        }

        /// <summary>
        /// Player inside the ball. It stops any drill kick, turns invincible, freezes the
        /// controller, disables all actions and plays a rolling clip chosen at entry, returning to
        /// locomotion when wrapper.IsOnBall goes false.
        /// </summary>
        public class BallRollingState : ImtStateMachine<PlayerGameState>.State
        {
            private CompositeDisposable disposables = new CompositeDisposable();

            protected internal override void Enter()
            {
                Context.drillKick.Stop();

                Context.condition.SetInvincible(true);

                Context.controller.SetState(PlayerCharacterController.State.Freeze);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);

                var key = Context.wrapper.IsPlayable
                    ? "BallRollingOperatable"
                    : "BallRollingInoperatable";

                var transition = Context.transitionHolder.GetTransition(key);
                Context.Animator.Play(transition);
            }

            protected internal override void Exit()
            {
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, true);
                // Paired with SetInvincible(true) in Enter.
                Context.condition.SetInvincible(false);
            }

            protected internal override void Update()
            {
                if (Context.wrapper.IsOnBall == false)
                {
                    StateMachine.SendEvent((int)StateEvent.OnLocomotion);
                }
            }
        }

        /// <summary>
        /// Airborne flip. It plays the back-flip clip once at entry and, like FallingState, goes to
        /// LandingState on ground contact. If the controller still reports grounded on the first
        /// update, landing follows at once.
        /// </summary>
        public class BackFlipState : ImtStateMachine<PlayerGameState>.State
        {
            protected internal override void Enter()
            {
                Context.controller.SetState(PlayerCharacterController.State.Locomotion);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, true);

                var transition = Context.transitionHolder.GetTransition("BackFlip");
                Context.Animator.Play(transition);
            }

            protected internal override void Update()
            {
                if (Context.controller.IsGrounded)
                {
                    StateMachine.SendEvent((int)StateEvent.OnLanding);
                }
            }
        }

        /// <summary>
        /// Charging state held while gaugeCharger reports charging. Enter sets only four action
        /// flags, so Jump, Aim, Kick and Charge keep the values from the previous state.
        /// </summary>
        public class GaugeChargeState : ImtStateMachine<PlayerGameState>.State
        {
            protected internal override void Enter()
            {
                Context.controller.SetState(PlayerCharacterController.State.GravityOnly);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);

                var animator = Context.Animator;
                var transition = Context.transitionHolder.GetTransition("GaugeCharge");

                // Stopping first makes Play start the clip from the beginning when the charge clip
                // is still running, for example on re-entry. Without the Stop, Play would leave
                // the running clip where it is.
                if (animator.IsPlaying(transition))
                {
                    animator.Stop();
                }

                animator.Play(transition);
            }

            protected internal override void Update()
            {
                if (Context.gaugeCharger.IsOnCharging == false)
                {
                    StateMachine.SendEvent((int)StateEvent.OnLocomotion);
                }
            }

            protected internal override void Exit()
            {
                // Leaving for any reason cancels the charge, including after IsOnCharging has
                // already gone false.
                Context.gaugeCharger.Cancel();
            }
        }

        /// <summary>
        /// Touch-down state. It plays the land effect and sound at entry, then either passes
        /// straight to locomotion when already moving, or plays a landing clip that ends on
        /// completion or on movement.
        /// </summary>
        public class LandingState : ImtStateMachine<PlayerGameState>.State
        {
            /// <summary>
            /// Sound id passed to MasterAudio on every entry, including entries that skip straight
            /// to locomotion.
            /// </summary>
            private static readonly string LandingSoundID = "SE_Player_Land_A_01";

            /// <summary>
            /// Third of the arrays indexed by JumpAnimationIndex, so the landing variant matches
            /// the jump and fall.
            /// </summary>
            private static readonly string[] LandingTransitions = new[]
            {
                "Landing01",
                "Landing02",
                "Landing03",
            };

            private AnimancerState landingState;

            protected internal override void Enter()
            {
                Context.controller.SetState(PlayerCharacterController.State.Locomotion);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);
                Context.effects.SpawnLandEffect();
                MasterAudio.PlaySoundAndForget(LandingSoundID);
                
                // If horizontal speed is already at least 0.1, no landing clip is played and the
                // state hands over to locomotion at once.
                if (IsTransitionLocomotion())
                {
                    StateMachine.SendEvent((int)StateEvent.OnLocomotion);
                    return;
                }

                var index = Context.jumpAction.JumpAnimationIndex;
                var transitionKey = LandingTransitions[index];
                var transition = Context.transitionHolder.GetTransition(transitionKey);
                landingState = Context.Animator.Play(transition);
            }

            protected internal override void Update()
            {
                // Either a finished clip or horizontal movement of 0.1 or more ends the landing.
                if (landingState.NormalizedTime >= 1f)
                {
                    StateMachine.SendEvent((int)StateEvent.OnLocomotion);
                    return;
                }

                if (IsTransitionLocomotion())
                {
                    StateMachine.SendEvent((int)StateEvent.OnLocomotion);
                    return;
                }
            }

            /// <summary>
            /// True when horizontal speed is at least 0.1. Comparing squared values avoids a square
            /// root: velocity (0.05, 0, 0.05) gives 0.0025 + 0.0025 = 0.005 &lt; 0.01, so the
            /// player stays in landing.
            /// </summary>
            private bool IsTransitionLocomotion()
            {
                var controller = Context.controller;
                
                var moveThreshold = 0.1f;        
                var h = Vector3.Scale(controller.Velocity, new Vector3(1f, 0f, 1f));
                return Mathf.Pow(moveThreshold, 2f) <= h.sqrMagnitude;
            }
        }

        /// <summary>
        /// Quick step. It sets the controller to Ignore, turns all actions off and the move effect
        /// on, and plays one of four directional clips chosen from the step direction relative to
        /// facing. It ends when stepAction stops stepping, and Exit re-enables IceStep and
        /// DrillKick.
        /// </summary>
        public class StepState : ImtStateMachine<PlayerGameState>.State
        {
            protected internal override void Enter()
            {
                Context.controller.SetState(PlayerCharacterController.State.Ignore);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.effects.MoveEffect.Resume();
                Context.Animator.Play(GetTransition());
            }

            protected internal override void Exit()
            {
                Context.stepAction.Stop();
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, true);
                Context.effects.MoveEffect.Pause();
            }

            protected internal override void Update()
            {
                if (!Context.stepAction.IsOnSteping)
                {
                    StateMachine.SendEvent((int)StateEvent.OnLocomotion);
                }
            }

            /// <summary>
            /// The dot product of the two unit vectors gives the unsigned angle in 0..180 degrees.
            /// The sign of the cross product's Y then turns it into a signed turn so the angle can
            /// be spread over 0..360.
            /// </summary>
            private ITransition GetTransition()
            {
                var stepDirection = Context.stepAction.StepDirection;
                var targetDirection = stepDirection.normalized;
                var direction = Context.transform.forward.normalized;

                var directionDotProduct = Vector3.Dot(targetDirection, direction);

                var angle = Mathf.Acos(directionDotProduct) * Mathf.Rad2Deg;

                // 右回転/左回転を求める
                var dir = (Vector3.Cross(targetDirection, direction).y < 0) ? 1f : -1f;
                // Example: facing (0,0,1), step (1,0,0): dot 0, angle 90, cross Y -1 so dir 1,
                // result (90+360)%360 = 90. With step (-1,0,0), cross Y is 1, dir is -1, and the
                // result is (-90+360)%360 = 270.
                var zeroToThreeHundredSixty = (((dir * angle) + 360) % 360);

                // 0から360度を45度ずらして90度ごとに分け、4で割った余りを取る
                var directionCategory = Mathf.FloorToInt((zeroToThreeHundredSixty + 45f) / 90f) % 4;

                // Continuing the example: 90 gives floor(135/90) = 1, StepRight; 270 gives
                // floor(315/90) = 3, StepLeft; straight back gives 180 and floor(225/90) = 2,
                // StepBack; 350 gives floor(395/90) = 4, which % 4 wraps to 0, StepForward. A zero
                // step direction normalizes to zero, so dot and cross Y are 0, giving 270 and
                // StepLeft.
                var key = directionCategory switch
                {
                    0 => "StepForward",
                    1 => "StepRight",
                    2 => "StepBack",
                    3 => "StepLeft",
                    _ => "StepBack",
                };

                return Context.transitionHolder.GetTransition(key);
            }
        }

        /// <summary>
        /// Dribbling on the move: Locomotion controller, Jump and IceStep on, other actions off,
        /// and the dribble blend driven by horizontal speed each frame until dribbleAction stops.
        /// </summary>
        public class DribbleState : ImtStateMachine<PlayerGameState>.State
        {
            private ITransition dribbleTransition;

            protected internal override void Enter()
            {
                Context.controller.SetState(PlayerCharacterController.State.Locomotion);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, true);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);
                Context.effects.MoveEffect.Resume();

                dribbleTransition = Context.transitionHolder.GetTransition("Dribble");
                Context.Animator.Play(dribbleTransition);
            }

            protected internal override void Exit()
            {
                Context.dribbleAction.Cancel();
                Context.effects.MoveEffect.Pause();
            }

            protected internal override void Update()
            {
                // The blend is written before the exit check, so the last frame in the state still
                // updates it.
                UpdateAnimation();

                if (Context.dribbleAction.IsOnDribble == false)
                {
                    StateMachine.SendEvent((int)StateEvent.OnLocomotion);
                }
            }

            /// <summary>
            /// "Dribble" must be a Float1ControllerTransitionAsset.UnShared for the cast below, and
            /// the speed goes in unchanged as its blend parameter.
            /// </summary>
            private void UpdateAnimation()
            {
                var horizontalSpeed = Context.controller.HorizontalSpeed;
                ((Float1ControllerTransitionAsset.UnShared) dribbleTransition).State.Parameter = horizontalSpeed;
            }
        }

        /// <summary>
        /// Knock-back reaction. It cancels aim and dribble, sets the controller to Ignore, turns
        /// all actions off, plays the knock-back clip, and waits for knockBacker to finish before
        /// returning to locomotion.
        /// </summary>
        public class KnockBackState : ImtStateMachine<PlayerGameState>.State
        {
            protected internal override void Enter()
            {
                Context.playerAim.Cancel();
                Context.dribbleAction.Cancel();

                Context.controller.SetState(PlayerCharacterController.State.Ignore);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Jump, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Aim, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceShot, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Kick, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Charge, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.IceStep, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.Dribble, false);
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, false);

                var transition = Context.transitionHolder.GetTransition("KnockBack");
                Context.Animator.Play(transition);
            }

            protected internal override void Exit()
            {
                // Same DrillKick re-enable as the other Exit hooks; the next state's Enter can
                // override it.
                Context.actionBehaviour.SetIsEnable(PlayerActions.DrillKick, true);
            }

            protected internal override void Update()
            {
                // Polled every frame; the state lasts as long as the knock-back itself, not the
                // clip.
                if (Context.knockBacker.IsOnKnockBack)
                {
                    return;
                }
                
                StateMachine.SendEvent((int)StateEvent.OnLocomotion);
            }
        }
    }
}
