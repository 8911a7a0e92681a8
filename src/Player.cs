/*
 * Joins a player's action components and injected services, and turns their events into
 * state-machine events on playerState. Initialize receives the input device and then does several
 * things in order. It sets the player ID, applies ability parameters, refills health, builds the
 * character model from the equipment slot and adds the player to the shared list. OnDestroy
 * removes the player from that list. Start subscribes to game-state, area, action, damage and
 * death streams, and every subscription ends when this object is destroyed. Each area start resets
 * actions and the controller, and after a continue it also restores health and item effects.
 */
using Animancer;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class Player : MonoBehaviour, IPlayer
    {
        [SerializeField]
        private PlayerGameState playerState;

        [SerializeField]
        private PlayerCharacterController controller;

        [SerializeField]
        private PlayerJumpAction jumpAction;

        [SerializeField]
        private PlayerKickAction kickAction;

        [SerializeField]
        private PlayerDribbleAction dribbleAction;

        [SerializeField]
        private PlayerDrillKick drillKick;

        [SerializeField]
        private PlayerIceShooter iceShooter;

        [SerializeField]
        private PlayerWrapper wrapper;

        [SerializeField]
        private PlayerDamageReaction damageReaction;

        [SerializeField]
        private PlayerGaugeCharger gaugeCharger;

        [SerializeField]
        private PlayerFollowPoint followPoint;

        [SerializeField]
        private PlayerStepAction stepAction;

        [SerializeField]
        private PlayerAim aimAction;

        [SerializeField]
        private PlayerKnockBacker knockBacker;



        [Inject]
        private IGameState gameState;

        [Inject]
        private IAreaSequenceEvent areaSequenceEvent;

        [Inject]
        private IStageContinueEvent stageContinueEvent;

        [Inject]
        private IPlayerConditionSetter condition;

        [Inject]
        private IPlayerFieldItemInventory inventory;

        [Inject]
        private IPlayerItemEffectCondition itemEffectCondition;

        [Inject]
        private IPlayerGamingInput gamingInput;

        [Inject]
        private IPlayerActionBehaviourSetter actionBehaviour;

        [Inject]
        private IPlayerCharacterModelSetter characterModel;

        [Inject]
        private IPlayerAbilitySlotList abilitySlotList;

        [Inject]
        private IPlayerEquipmentSlotList equipmentSlotList;

        [Inject]
        private IPlayerModelGenerator modelGenerator;

        [SerializeField]
        private AnimancerTransitionHolder transitionHolder;

        [SerializeField]
        private PlayerGamingInputRaw gamingInputRaw;

        [Inject]
        private IPlayerParametersSetter playerParameters;

        [Inject]
        private IPlayerListSetter playerListSetter;


        [SerializeField]
        private PlayerWarp playerWarp;


        [Inject]
        private IPlayerBuffCondition buffCondition;


        public Vector3 Position
        {
            // Reads the transform directly, while SetPosition moves through the character
            // controller instead.
            get => transform.position;
        }

        public Transform Transform{ get => transform; }

        public Transform FollowPoint
        {
            get
            {
                // Height and Radius below are read from the character controller rather than
                // stored here.
                return followPoint.Point;
            }
        }

        public float Height
        {
            get
            {
                return controller.Height;
            }
        }

        public float Radius
        {
            get
            {
                return controller.Radius;
            }
        }

        public IPlayerConditionSetter Condition => condition;

        public IPlayerIceShooter IceShooter => iceShooter;

        public IPlayerFieldItemInventory Inventory => inventory;

        public PlayerCharacterType Character => characterModel.CharacterType;

        public IPlayerGamingInput GamingInput => gamingInput;

        public IPlayerActionBehaviourSetter ActionBehaviour => actionBehaviour;

        public IPlayerWarp Warper => playerWarp;

        /// <summary>
        /// Looked up on every access by Condition.ID, so it only gives this player's slot after
        /// Initialize has set the ID.
        /// </summary>
        public AbilitySlot AbilitySlot => abilitySlotList.GetAbilitySlot(Condition.ID);

        public IPlayerItemEffectCondition ItemEffectCondition => itemEffectCondition;

        public IPlayerBuffCondition BuffCondition => buffCondition;

        public void SetPosition(Vector3 position)
        {
            controller.SetPosition(position);
        }

        public void SetRotation(Quaternion rotation)
        {
            controller.SetRotation(rotation);
        }

        /// <summary>
        /// Forced, so that leaving or returning to locomotion happens whatever state the player is in.
        /// </summary>
        public void SetPlayable(bool isPlayable)
        {
            // true maps to OnLocomotion and false maps to OnInOperable.
            var @event = isPlayable ? PlayerGameState.StateEvent.OnLocomotion : PlayerGameState.StateEvent.OnInOperable;

            playerState.SendEvent(@event, withForce: true);
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public AnimancerState PlayAnimation(string key)
        {
            var animation = transitionHolder.GetTransition(key);

            // The key is resolved through transitionHolder, which only knows the clips that
            // Initialize registered from the model.
            var state = characterModel.Model.Animator.Play(animation);

            return state;
        }


        //ゲーム開始時に一度呼ばれる想定
        public void Initialize(UnityEngine.InputSystem.PlayerInput input)
        {
            // The input's playerIndex serves as the player ID everywhere: in the condition, the
            // ability slot lookup and the equipment slot lookup.
            var id = input.playerIndex;
            // This has to run before the AbilitySlot read on the next step, because that property
            // looks up the slot by Condition.ID.
            condition.SetID(id);
            gamingInputRaw.SetInput(input);

            //能力値
            playerParameters.ApplyAbility(AbilitySlot.GetPlayerAbilityParameters());

            //体力の設定
            condition.ResetHealth();

            //全ロード終わったからモデル生成
            EquipmentSlot slot = equipmentSlotList.GetEquipmentSlot(id);

            // The equipment slot for this ID decides the model, which is created with
            // transitionHolder's transform passed in.
            PlayerModel model = modelGenerator.Generate(slot, id, transitionHolder.transform);

            // The model's animation assets are registered so that PlayAnimation can resolve keys
            // against them.
            transitionHolder.Register(model.AnimationAssetList);


            //影は描画しない
            model.SetIsCastShadow(false);

            characterModel.SetModel(model);

            //プレイヤーリストへ追加
            playerListSetter.Add(this);
        }


        private void Start()
        {
            // Every area start clears invincibility and in-progress actions. A continue
            // additionally restores health, clears item effects and sends a non-forced OnReset.
            areaSequenceEvent.OnAreaStarted.TakeUntilDestroy(this).Subscribe(_ =>
            {
                Reset();

                //コンティニューした場合は体力とアイテム効果をリセットする
                if (stageContinueEvent.IsContinue)
                {
                    condition.ResetHealth();
                    itemEffectCondition.Reset();

                    playerState.SendEvent(PlayerGameState.StateEvent.OnReset, withForce: false);
                }
            });

            // DistinctUntilChanged means OnLocomotion is sent once per entry into Playing, not on
            // every repeated Playing value.
            gameState.Current.DistinctUntilChanged()
                             .TakeUntilDestroy(this)
                             .Where(state => state == GameState.Playing)
                             .Subscribe(_ =>
                             {
                                 playerState.SendEvent(PlayerGameState.StateEvent.OnLocomotion, withForce: false);
                             });

            jumpAction.OnJumped.TakeUntilDestroy(this).Subscribe(_ =>
            {
                // Jump, aim, kick, enter-ball, damage, death, gauge charge, step and knockback are
                // forced. Dribble, drill kick, back flip, locomotion and reset are sent without
                // force.
                playerState.SendEvent(PlayerGameState.StateEvent.OnJump, withForce: true);
            });

            aimAction.OnAimStarted.TakeUntilDestroy(this).Subscribe(_ =>
            {
                playerState.SendEvent(PlayerGameState.StateEvent.OnAim, withForce: true);
            });

            kickAction.OnKicked.TakeUntilDestroy(this).Subscribe(_ =>
            {
                playerState.SendEvent(PlayerGameState.StateEvent.OnKick, withForce: true);
            });

            dribbleAction.OnDribbleStarted.TakeUntilDestroy(this).Subscribe(_ =>
            {
                playerState.SendEvent(PlayerGameState.StateEvent.OnDribble, withForce: false);
            });

            drillKick.OnKicked.TakeUntilDestroy(this).Subscribe(_ =>
            {
                playerState.SendEvent(PlayerGameState.StateEvent.OnDrillKick, withForce: false);
            });


            // This polls IsOnBall every frame and emits only when the value changes. The filter
            // keeps the false-to-true changes, so OnEnterBall fires on entering the ball, not
            // while staying on it.
            wrapper.ObserveEveryValueChanged(x => x.IsOnBall)
                .TakeUntilDestroy(this)
                .Where(value => value)
                .Subscribe(_ =>
                {
                    playerState.SendEvent(PlayerGameState.StateEvent.OnEnterBall, withForce: true);
                })
                ;

            wrapper.OnBackFliped.TakeUntilDestroy(this).Subscribe(_ =>
            {
                playerState.SendEvent(PlayerGameState.StateEvent.OnBackFlip, withForce: false);

            });

            // Damage events are dropped once the condition reports death, so a dead player gets no
            // damage voice or OnDamage event.
            damageReaction.OnDamaged.TakeUntilDestroy(this)
                .Where(_ =>!condition.IsDead)
                .Subscribe(_ =>
                {
                    //Record
                    PlayerCharacterVoice.PlaySoundAndForget(Character, "Damage");

                    playerState.SendEvent(PlayerGameState.StateEvent.OnDamage, withForce: true);

                });

            condition.OnDead.TakeUntilDestroy(this).Subscribe(_ =>
            {
                // Item effects are cleared on death before the death voice plays and the forced
                // OnDead event is sent.
                itemEffectCondition.Reset();

                //Record
                PlayerCharacterVoice.PlaySoundAndForget(Character, "Dead");

                playerState.SendEvent(PlayerGameState.StateEvent.OnDead, withForce: true);

            });

            gaugeCharger.OnChargeStarted.TakeUntilDestroy(this).Subscribe(_ =>
            {
                playerState.SendEvent(PlayerGameState.StateEvent.OnGaugeCharge, withForce: true);

            });

            stepAction.OnStarted.TakeUntilDestroy(this).Subscribe(_ =>
            {
                playerState.SendEvent(PlayerGameState.StateEvent.OnStep, withForce: true);

            });

            knockBacker.OnStarted.TakeUntilDestroy(this).Subscribe(_ =>
            {
                playerState.SendEvent(PlayerGameState.StateEvent.OnKnockBack, withForce: true);

            });
        }

        /// <summary>
        /// Used by the area-start subscription. It returns every action component, the action
        /// permissions, the input map and the controller to their starting state.
        /// </summary>
        private void Reset()
        {
            //無敵を解除
            condition.ResetInvincible();

            //いろいろなリセット
            aimAction.Cancel();
            iceShooter.Reset();
            drillKick.Reset();
            gaugeCharger.Reset();
            wrapper.Reset();
            dribbleAction.Cancel();
            // This sets every action's enabled and restricted flags to false, so each action stays
            // unusable until something enables it again.
            actionBehaviour.Reset();

            // The input is switched back to the gaming action map, whatever map was active before
            // the area started.
            gamingInput.Input.SwitchCurrentActionMap(PlayerGamingInputRaw.GamingMapName);
            controller.Reset();
        }

        private void OnDestroy()
        {
            // This pairs with the Add in Initialize so the shared list drops destroyed players.
            playerListSetter.Remove(this);
        }
    }
}
