/*
 * Receives callbacks from trampolines, hot springs, portals and the hidden Tom, and turns them
 * into action restrictions, buffs and events for the rest of the player. Entering a portal or the
 * Tom area records that gimmick and restricts actions, and the matching exit clears the reference
 * and lifts those restrictions. In Start, the gimmick-interact and warp buttons are reduced to
 * shared press streams that act on whichever portal or Tom is currently recorded, and death runs
 * every exit path. Hot-spring effects are delegated to an object that is created in Start and
 * advanced each frame in Update.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーがギミックに当たったらその状態を各クラスに伝えるクラス
    /// </summary>
    public class PlayerGimmickReciever : MonoBehaviour, ITrampolineApplicable, IHotSpringApplicible, IPortalInteractable, IHiddenTomInteractable
    {
        [SerializeField]
        private PlayerCharacterController controller = null;
        [SerializeField]
        private TagObjectDetector tagObjectDetector = null;
        [SerializeField]
        private PlayerWrapper playerWrapper = null;

        [Inject]
        private IPlayer player = default;
        [Inject]
        private IPortalUnlocker portalUnlocker = default;
        [Inject]
        private IPlayerBuffConditionSetter playerBuffCondition = default;
        [Inject]
        private IPlayerHealEventTrigger healEventTrigger = default;
        [Inject]
        private IPlayerGamingInput input = default;
        [Inject]
        private IPlayerActionBehaviourSetter actionBehaviour = default;
        [Inject]
        private IPlayerCondition condition = default;
        [Inject]
        private IPauseEvent pauseEvent = default;
        [Inject]
        private IGameState gameState = default;

        /// <summary>
        /// It is created in Start, so the hot-spring callbacks depend on Start having already run.
        /// </summary>
        private PlayerHotSpringBuffEffect playerHotSpringBuffEffect;

        private readonly Subject<Trampoline> onEnterTrampoline = new Subject<Trampoline>();
        /// <summary>
        /// Holds the portal stream subscriptions, which accumulate across OnEnterPortal calls until
        /// OnExitPortal clears them.
        /// </summary>
        private readonly CompositeDisposable portalDisposable = new CompositeDisposable();

        private HiddenTom hiddenTom = null;
        private Portal interactivePortal = null;

        #region properties
        /// <summary>
        /// トランポリンに衝突し、Powerの上昇量と、トランポリンから取ってくる衝突位置情報を送るイベント
        /// </summary>　
        public IObservable<Trampoline> OnEnterTrampoline
        {
            get { return onEnterTrampoline; }
        }

        /// <summary>
        /// ギミックとやり取りできるかどうか
        /// </summary>
        public bool IsInteractable
        {
            get
            {
                // A dead player, or one riding a ball, cannot use the interact or warp buttons on
                // portals or the hidden Tom.
                return !condition.IsDead && !playerWrapper.IsOnBall;
            }
        }

        /// <summary>
        /// このプレイヤーのプレイヤー入力クラス
        /// </summary>
        public PlayerInput PlayerInput
        {
            get { return player.GamingInput.Input; }
        }

        /// <summary>
        /// リーダーかどうか
        /// </summary>
        public bool IsPlayerLeader
        {
            // In single play the player always counts as leader.
            get { return player.Condition.IsLeader || !gameState.IsMultiPlay(); }
        }
        #endregion

        #region IGimmickApplicible
        public void OnEnterTrampline(Trampoline trampoline)
        {
            onEnterTrampoline.OnNext(trampoline);
        }

        public void OnEnterHotSpring(HotSpring hotSpring)
        {
            // A dead player starts no hot-spring effect, but exits are still forwarded, so an
            // effect that is already running can finish.
            if (condition.IsDead)
            {
                return;
            }
            playerHotSpringBuffEffect.OnStarted(hotSpring.Settings);
        }

        public void OnExitHotSpring()
        {
            playerHotSpringBuffEffect.OnFinished();
        }

        public void OnEnterPortal(Portal portal)
        {
            interactivePortal = portal;
            
            // Each portal condition drives two restrictions: a locked portal blocks Jump and
            // IceStep, and a ready portal blocks Charge and Kick. DistinctUntilChanged skips
            // repeated values.
            portal.Condition.IsUnlocked.DistinctUntilChanged()
                .Subscribe(isUnlocked =>
                {
                    actionBehaviour.SetIsRestricted(PlayerActions.Jump, !isUnlocked);
                    actionBehaviour.SetIsRestricted(PlayerActions.IceStep, !isUnlocked);
                })
                .AddTo(portalDisposable);
            
            portal.Condition.IsReady.DistinctUntilChanged()
                .Subscribe(isReady =>
                {
                    actionBehaviour.SetIsRestricted(PlayerActions.Charge, isReady);
                    actionBehaviour.SetIsRestricted(PlayerActions.Kick, isReady);
                })
                .AddTo(portalDisposable);
        }

        public void OnExitPortal()
        {
            interactivePortal = null;
            
            // Clear disposes the current portal subscriptions but, unlike Dispose, leaves the
            // CompositeDisposable usable for the next portal.
            portalDisposable.Clear();
            
            // All four restrictions are lifted whatever state the portal was in when it was left.
            actionBehaviour.SetIsRestricted(PlayerActions.Jump, false);
            actionBehaviour.SetIsRestricted(PlayerActions.IceStep, false);
            actionBehaviour.SetIsRestricted(PlayerActions.Charge, false);
            actionBehaviour.SetIsRestricted(PlayerActions.Kick, false);
        }
        
        public void OnEnterHiddenTom(HiddenTom tom)
        {
            hiddenTom = tom;
            // Jumping and ice-stepping stay blocked while the player is near the Tom.
            actionBehaviour.SetIsRestricted(PlayerActions.Jump, true);
            actionBehaviour.SetIsRestricted(PlayerActions.IceStep, true);
        }

        public void OnExitHiddenTom()
        {
            hiddenTom = null;
            actionBehaviour.SetIsRestricted(PlayerActions.Jump, false);
            actionBehaviour.SetIsRestricted(PlayerActions.IceStep, false);
        }
        #endregion

        #region MonoBehaviour
        private void Start()
        {
            playerHotSpringBuffEffect = new PlayerHotSpringBuffEffect(playerBuffCondition, healEventTrigger);

            // Only detector values that arrive while the player is grounded change the IceFloor
            // buff, and a value emitted in the air is dropped rather than applied on landing.
            tagObjectDetector.AddDetection("IceFloor")
                .IsOnStayTrigger
                .TakeUntilDestroy(this)
                .Where(_ => controller.IsGrounded)
                .Subscribe(isOnIceFloor =>
                {
                    if (isOnIceFloor)
                    {
                        playerBuffCondition.Add(PlayerBuff.IceFloor);
                    }
                    else
                    {
                        playerBuffCondition.Remove(PlayerBuff.IceFloor);
                    }
                });

            // DistinctUntilChanged runs before the pause and interactability filters, so a press
            // made while paused or dead is swallowed and not replayed when play resumes. Share
            // lets the portal and Tom handlers below use one upstream subscription.
            var interactGimmick = input.InteractGimmick.DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(_ => IsInteractable)
                .Where(_ => !pauseEvent.IsPause)
                .Where(isPressed => isPressed)
                .Share();
            
            var warp = input.Warp.DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(_ => IsInteractable)
                .Where(_ => !pauseEvent.IsPause)
                .Where(isPressed => isPressed)
                .Share();

            // ポータル解放処理
            interactGimmick.Where(_ => interactivePortal != null)
                .Where(_ => !interactivePortal.Condition.IsUnlocked.Value)
                .Subscribe(_ =>
                {
                    var request = new PortalUnlockRequest(interactivePortal.Address);
                    portalUnlocker.TryPortalUnlock(request);
                });
            
            // Tom隠し
            interactGimmick.Where(_ => hiddenTom != null)
                .Subscribe(_ =>
                {
                    hiddenTom.TryTalk(player);
                });

            // ポータルワープ処理
            warp.Where(_ => interactivePortal != null)
                .Where(_ => interactivePortal is WarpPortal)
                .Subscribe(_ =>
                {
                    var warpPortal = interactivePortal as WarpPortal;
                    if (warpPortal.TryWarp())
                    {
                        OnExitPortal();
                    }
                });
            
            // 消滅したらneighborをnullで上書き
            condition.OnDead
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Running every exit path on death lifts all gimmick restrictions and ends any
                    // hot-spring effect.
                    OnExitPortal();
                    OnExitHotSpring();
                    OnExitHiddenTom();
                });
        }

        private void Update()
        {
            playerHotSpringBuffEffect.Update(Time.deltaTime);
        }

        private void OnDestroy()
        {
            // Disposing portalDisposable here means no portal subscription outlives the component.
            onEnterTrampoline.Dispose();
            portalDisposable.Dispose();
        }
        #endregion
    }
}
