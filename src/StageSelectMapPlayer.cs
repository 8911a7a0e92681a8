/*
 * Drives one player's avatar on the stage select map. It builds the equipped model under a parent
 * transform, then waits until the map state is Playing and the option menu is closed. After that
 * it wires the actions from its own PlayerInput into the menu models, stage submission and
 * per-frame NavMesh movement. A moveDirection local to Setup is written by the Move action and
 * read every frame, while local predicates gate each action on the current action map and on no
 * menu, scene load or submission being active. Opening a menu switches input to the UI map and
 * halts motion, and closing it reverts the map.
 */
using Animancer;
using Arbor;
using Arbor.BuiltInBehaviours;
using Cinemachine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using PathCreation.Examples;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;
using Quaternion = UnityEngine.Quaternion;

namespace Gardador.SBW
{
    public class StageSelectMapPlayer : MonoBehaviour, IStageSelectMapPlayerSetter, IStageSelectMapPlayer
    {
        [SerializeField]
        private NavMeshAgent agent;

        [SerializeField]
        private Rigidbody rigidBody;

        [SerializeField]
        private AnimancerTransitionHolder transitionHolder;

        [SerializeField]
        private Transform modelParent;

        [SerializeField]
        private float moveSpeed;

        [SerializeField]
        private float stageStartRotateDuration;

        [SerializeField]
        private string startAnimationKey;

        [SerializeField]
        private PlayerInput playerInput;

        [SerializeField]
        private Transform showEffectRoot;

        [SerializeField]
        private PlayerCrown crown;

        /// <summary>
        /// Filled by SetupEffects from the children of showEffectRoot, stopped there, and replayed
        /// by Show when effects are requested.
        /// </summary>
        private readonly List<ParticleSystem> showEffectParticleSystems = new List<ParticleSystem>();

        [Inject]
        private IStageSelectMapMenuModelSetter stageSelectMapMenuModel;

        [Inject]
        private IStatusModelSetter statusModel;

        [Inject]
        private IWorldMapMenuModelSetter worldMapMenuModel;

        [Inject]
        private StageSelectMapOptionModel optionModel;

        [Inject]
        private IEquipmentSlotUpdateEventSetter equipmentSlotUpdateEvent;

        [Inject]
        private IPlayerModelGenerator playerModelGenerator;

        [Inject]
        private IStageSelectMapState stageSelectMapState;

        [Inject]
        private ICollectionModelSetter collectionModel;

        [Inject]
        private IPlayerLeaderCondition playerLeaderCondition;

        [Inject]
        private IHiddenSushiCoinPlayerInteractSender hiddenSushiCoinPlayerInteractSender;

        private PlayerModel playerModel;

        private AnimancerComponent animancerComponent;

        private ITransition locomotionTransition;

        private InputActionMapSwitcher inputActionMapSwitcher;

        /// <summary>
        /// Set true at the start of Setup and not cleared anywhere in this class; both Submit
        /// subscriptions require it.
        /// </summary>
        private bool isMove;

        public int Index => playerInput.playerIndex;

        public PlayerInput PlayerInput => playerInput;

        public InputActionMapSwitcher InputActionMapSwitcher => inputActionMapSwitcher;

        public Transform Transform => transform;

        public float Radius => agent.radius;

        /// <summary>
        /// True when the shared leader condition names this player's input index; the crown and the
        /// leader-only stage submission depend on it.
        /// </summary>
        public bool IsLeader => playerLeaderCondition.LeaderIndex == Index;

        /// <summary>
        /// Only the player with input index 0 may purchase; this is passed to the collection model
        /// when the option menu opens.
        /// </summary>
        public bool CanPurchase => Index == 0;

        /// <summary>
        /// Accepts an input only once: while an input is already held the call returns without
        /// change. Otherwise it builds a fresh action map switcher for the input, disposing any
        /// previous one, and ties the switcher's lifetime to this component.
        /// </summary>
        public void SetInput(PlayerInput input)
        {
            if (playerInput != null)
            {
                return;
            }

            playerInput = input;
            inputActionMapSwitcher?.Dispose();
            inputActionMapSwitcher = new InputActionMapSwitcher(PlayerInput);
            inputActionMapSwitcher.AddTo(this);
        }

        public void SetPosition(Vector3 position)
        {
            // Turns to face world -Z first, then relocates the NavMeshAgent with Warp rather than
            // moving it along a path.
            transform.LookAt(transform.position - Vector3.forward);
            agent.Warp(position);
        }

        public void SetRotation(Quaternion rotation)
        {
            this.transform.rotation = rotation;
        }

        public void SetKinematic(bool isKinematic)
        {
            rigidBody.isKinematic = isKinematic;
        }

        /// <summary>
        /// Optionally replays every collected show effect, then re-enables the model and restarts
        /// the locomotion animation.
        /// </summary>
        public void Show(bool isPlayEffects = false)
        {
            if (isPlayEffects)
            {
                foreach (var particleSystem in showEffectParticleSystems)
                {
                    particleSystem.Play();
                }
            }

            modelParent.gameObject.SetActive(true);
            ResetAnimation();
        }

        public void Hide()
        {
            modelParent.gameObject.SetActive(false);
        }

        private void Start()
        {
            // Effects are collected and stopped before the asynchronous setup begins.
            SetupEffects();
            Setup().Forget();
        }

        private async UniTask Setup()
        {
            // moveDirection is shared by closure between the Move handler, the per-frame update
            // and ReturnStageSelectMap.
            isMove = true;
            var moveDirection = Vector3.zero;
            var mainPageContainer = PageContainer.Find(statusModel.MainPageContainerKey);

            // The model is built immediately and rebuilt on every equipment slot update until this
            // object is destroyed.
            ApplyEquipment();
            equipmentSlotUpdateEvent.OnUpdateSlot.TakeUntilDestroy(this).Subscribe(_ => ApplyEquipment());

            var token = this.GetCancellationTokenOnDestroy();
            // Input wiring waits until the map is Playing and the option menu is closed;
            // destroying the object cancels both waits.
            await UniTask.WaitWhile(() => stageSelectMapState.Current.Value != StageSelectMapState.Playing, cancellationToken: token);
            await UniTask.WaitWhile(() => optionModel.IsOpened, cancellationToken: token);

            // The switcher is only created in SetInput, so SetInput has to run before these waits
            // complete.
            inputActionMapSwitcher.SwitchStageSelectMap();
            var stageSelectActions = inputActionMapSwitcher.InputActions.StageSelectMap;

            // Opening the status, world map or option menu from any source moves this player to
            // the UI map and stops its motion.
            statusModel
                .OnPushEnterStatusMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ => ReturnStageSelectMap());

            worldMapMenuModel
                .OnPushEnterWorldMapMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ => ReturnStageSelectMap());

            optionModel
                .OnPostPushEnterOptionMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ => ReturnStageSelectMap());

            // When a menu closes, the previous action map is restored only if the UI map is still
            // enabled; otherwise the close is ignored.
            statusModel
                .OnCloseStatusMenu
                .TakeUntilDestroy(this)
                .Where(_ => inputActionMapSwitcher.InputActions.UI.enabled)
                .Subscribe(_ => inputActionMapSwitcher.Revert());

            worldMapMenuModel
                .OnCloseWorldMapMenu
                .TakeUntilDestroy(this)
                .Where(_ => inputActionMapSwitcher.InputActions.UI.enabled)
                .Subscribe(_ => inputActionMapSwitcher.Revert());

            optionModel
                .OnDipPopExitOptionMenu
                .TakeUntilDestroy(this)
                .Where(_ => inputActionMapSwitcher.InputActions.UI.enabled)
                .Subscribe(_ => inputActionMapSwitcher.Revert());

            // Menu-opening actions are ignored while the main page container is mid-transition or
            // while any condition in IsRequiredStatusEnter fails.
            stageSelectActions
                .Status
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => !mainPageContainer.IsInTransition)
                .Where(_ => IsRequiredStatusEnter())
                .Subscribe(_ => statusModel.OpenStatusMenu());

            stageSelectActions
                .WorldMap
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => !mainPageContainer.IsInTransition)
                .Where(_ => IsRequiredStatusEnter())
                .Subscribe(_ =>
                {
                    // The world map menu is given this player's switcher and index, so it works
                    // with the input of the player that opened it.
                    worldMapMenuModel.SetInputActionMapSwitcher(inputActionMapSwitcher);
                    worldMapMenuModel.OpenWorldMapMenu(Index);
                });

            stageSelectActions
                .Option
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => !mainPageContainer.IsInTransition)
                .Where(_ => IsRequiredStatusEnter())
                .Subscribe(_ => 
                {
                    // Registers the opener's input with the global holder when one exists, and
                    // with the collection and option models, before the option menu opens.
                    if (!SingletonMonoBehaviour<PlayerInputHolder>.IsNullInstance)
                    {
                        SingletonMonoBehaviour<PlayerInputHolder>.Instance.SetPlayerInput(PlayerInput);
                    }

                    collectionModel.SetPlayerInput(PlayerInput);
                    collectionModel.SetIsPlayerPurchasable(CanPurchase);
                    optionModel.SetPlayerInput(PlayerInput);
                    optionModel.OpenMenu();
                });

            stageSelectActions
                .Move
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => IsActionMapActivating())
                .Select(context => context.ReadValue<Vector2>())
                .Subscribe(value =>
                {
                    // Stick input is mapped onto the XZ plane and clamped to length 1; for
                    // example, a raw (1, 1) becomes about (0.71, 0, 0.71).
                    var direction = new Vector3(value.x, 0, value.y);
                    direction = Vector3.ClampMagnitude(direction, 1f);
                    moveDirection = direction;
                });

            // Only the leader can start a stage. A ray is cast down from one unit above the
            // player, and the first hit collider carrying a selected stage panel triggers the
            // submit.
            stageSelectActions
                .Submit
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => isMove && IsLeader)
                .Where(_ => IsActionMapActivating() && IsRequiredStatusEnter())
                .Subscribe(x =>
                {
                    var position = transform.position + Vector3.up;

                    foreach (var hit in Physics.RaycastAll(position, Vector3.down))
                    {
                        var setter = hit.collider.gameObject.GetComponent<IStageSelectPanelSetter>();
                        if (setter != null && setter.IsSelected)
                        {
                            stageSelectMapMenuModel.Submit();
                            return;
                        }
                    }
                });

            // Every player also forwards Submit to the hidden coin interaction with its own index,
            // so one press can reach both Submit subscriptions.
            stageSelectActions
                .Submit
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => isMove)
                .Where(_ => IsRequiredStatusEnter())
                .Subscribe(_ => hiddenSushiCoinPlayerInteractSender.Interact(Index));

            stageSelectMapMenuModel
                .OnSubmit
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // After a stage is submitted, plays the start animation and turns the player
                    // toward world -Z over the configured duration.
                    animancerComponent.Play(transitionHolder.GetTransition(startAnimationKey));
                    transform.DOLookAt(transform.position - Vector3.forward, stageStartRotateDuration);
                });

            // Per-frame movement, suspended after submission or while the agent is off the
            // NavMesh.
            this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => !(stageSelectMapMenuModel.IsSubmit) && agent.isOnNavMesh)
                .Subscribe(_ =>
                {
                    // The locomotion blend parameter eases toward moveSpeed times input strength.
                    // With moveSpeed 4 and a half-tilted stick the target is 2, and each frame at
                    // 60 fps covers about 6.7% of the remaining gap.
                    var parameter = (locomotionTransition as Float1ControllerTransitionAsset.UnShared).State;
                    parameter.Parameter = Mathf.Lerp(parameter.Parameter, moveSpeed * moveDirection.magnitude, moveSpeed * Time.deltaTime);
                    var targetDirection = moveDirection.normalized;
                    // Facing turns gradually toward the input direction; a zero result is skipped
                    // because LookRotation needs a non-zero vector.
                    var newDirection = Vector3.Slerp(transform.forward, targetDirection, moveSpeed * Time.deltaTime);
                    if (newDirection != Vector3.zero)
                    {
                        transform.localRotation = Quaternion.LookRotation(newDirection);
                    }

                    // Displacement is zero unless the stage-select map is current and nothing is
                    // submitted, but the animation parameter above still updates.
                    var pos = IsActionMapActivating() ? moveSpeed * moveDirection : Vector3.zero;
                    agent.Move(pos * Time.deltaTime);
                });

            // Checks IsLeader every frame and shows the crown only in multiplayer, and only on the
            // current leader.
            this.ObserveEveryValueChanged(x => x.IsLeader)
                .TakeUntilDestroy(this)
                .DistinctUntilChanged()
                .Subscribe(isLeader =>
                {
                    var isVisible = stageSelectMapState.IsMultiPlay() && isLeader;
                    crown.SetObjectVisibility(isVisible);
                });

            // True when the player's current action map is the stage-select map and no stage has
            // been submitted.
            bool IsActionMapActivating()
            {
                return PlayerInput.currentActionMap.id == stageSelectActions.Get().id
                    && !stageSelectMapMenuModel.IsSubmit;
            }

            // True only while the map is Playing, with no status, world map or option menu open,
            // no scene loading for the selected stage, and no submission.
            bool IsRequiredStatusEnter()
            {
                return stageSelectMapState.Current.Value == StageSelectMapState.Playing
                    && !statusModel.IsOpened
                    && !worldMapMenuModel.IsOpened
                    && !optionModel.IsOpened
                    && !stageSelectMapMenuModel.SelectedStageModel.IsLoadingScene
                    && !stageSelectMapMenuModel.IsSubmit;
            }

            // Zeroes the locomotion parameter and the stored direction so the avatar halts instead
            // of keeping its last input, then switches to the UI map.
            void ReturnStageSelectMap()
            {
                (locomotionTransition as Float1ControllerTransitionAsset.UnShared).State.Parameter = 0;
                moveDirection = Vector3.zero;
                inputActionMapSwitcher.SwitchUI();
            }
        }

        /// <summary>
        /// Replaces the current model with one generated for this player's equipment slot and
        /// registers its animations. If the model has an Animator, an AnimancerComponent is added
        /// to it; locomotion then restarts.
        /// </summary>
        private void ApplyEquipment()
        {
            if (playerModel != null)
            {
                Destroy(playerModel.gameObject);
            }

            var slot = statusModel.PlayerEquipmentSlotList.GetEquipmentSlot(Index);
            playerModel = playerModelGenerator.Generate(slot, Index, modelParent);
            transitionHolder.Register(playerModel.AnimationAssetList);
            var animator = playerModel.GetComponentInChildren<Animator>();
            if (animator != null)
            {
                animancerComponent = animator.gameObject.AddComponent<AnimancerComponent>();
                animancerComponent.Animator = animator;
            }

            ResetAnimation();
        }

        private void ResetAnimation()
        {
            var animancerCompoent = animancerComponent;
            // The Locomotion transition is fetched again on each reset, so the per-frame update
            // and ReturnStageSelectMap act on the state started by this Play.
            locomotionTransition = transitionHolder.GetTransition("Locomotion");
            animancerCompoent.Play(locomotionTransition);
        }

        private void SetupEffects()
        {
            // Only direct children of showEffectRoot are scanned, and children without a
            // ParticleSystem are skipped.
            foreach (Transform child in showEffectRoot)
            {
                var effect = child.GetComponent<ParticleSystem>();
                if (effect == null) { continue; }

                effect.Stop();
                showEffectParticleSystems.Add(effect);
            }
        }

        private void OnDestroy()
        {
            // Disposes the switcher and clears the reference so this component does not dispose it
            // a second time.
            inputActionMapSwitcher?.Dispose();
            inputActionMapSwitcher = null;
        }
    }
}
