/*
 * Turns the charge button into a charging state. A press edge starts a charge when the player may
 * charge, and a release edge ends it. Each change is published through two Unit streams while a
 * sound plays and an effect object is shown. The effect prefab is picked and instantiated once in
 * Start, and its parent is then shown or hidden by polling IsOnCharging every frame. Reset only
 * clears the flag, while Cancel runs the full finish path.
 */
using System;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーのゲージをチャージする処理を担うクラス
    /// </summary>
    public class PlayerGaugeCharger : MonoBehaviour
    {
        [SerializeField, SoundGroup]
        private string chargeSE = "";
        [SerializeField]
        private GameObject chargeEffectParent;
        [SerializeField]
        private GameObject chargeEffectNormalPrefab;
        [SerializeField]
        private GameObject chargeEffectSpecialPrefab;

        [Inject]
        private IPlayerGamingInput input = default;
        [Inject]
        private IPlayerParameters parameters = default;
        [Inject]
        private IPlayerActionBehaviour actionBehaviour = default;
        [Inject]
        private IPlayerCamera playerCamera = default;
        [Inject]
        private IPlayer player = default;
        [Inject]
        private IGameState gameState = default;

        /// <summary>
        /// These are raised on every StartCharge and FinishCharge call, so onChargeFinished also
        /// fires when Cancel is called while no charge is running.
        /// </summary>
        private readonly Subject<Unit> onChargeStarted = new Subject<Unit>();
        private readonly Subject<Unit> onChargeFinished = new Subject<Unit>();
        private readonly ManuallySoundPlayer soundPlayer = new ManuallySoundPlayer();

        #region Properties
        /// <summary>
        /// チャージ中かどうか
        /// </summary>
        public bool IsOnCharging
        {
            get;
            private set;
        }

        
        /// <summary>
        /// チャージ開始通知用のPublisher
        /// </summary>
        public IObservable<Unit> OnChargeStarted
        {
            get { return onChargeStarted; }
        }

        /// <summary>
        /// チャージ終了通知用のPublisher
        /// </summary>
        public IObservable<Unit> OnChargeFinished
        {
            get { return onChargeFinished; }
        }
        #endregion

        #region publicメソッド
        /// <summary>
        /// チャージ状態をリセットする。
        /// </summary>
        public void Reset()
        {
            IsOnCharging = false;
        }

        /// <summary>
        /// チャージをキャンセルする処理
        /// </summary>
        public void Cancel()
        {
            //チャージの終了処理を行う
            FinishCharge();
        }
        #endregion

        #region MonoBehaviour
        private void Start()
        {
            SetUpChargeEffect();

            // DistinctUntilChanged makes this react only to the press edge, and CanCharge is
            // checked only at that moment. If charging is refused on the press and becomes allowed
            // while the button is still held, no charge starts until the button is released and
            // pressed again.
            input.Charge.DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(value => value)
                .Where(_ => CanCharge())
                .Subscribe(_ =>
                {
                    StartCharge();
                });

            // The release edge ends a charge only if one is running, so releasing after a refused
            // press raises no finished event.
            input.Charge.DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(value => !value)
                .Where(_ => IsOnCharging)
                .Subscribe(_ =>
                {
                    FinishCharge();
                });
            
            // Because this is polled each frame, the effect follows IsOnCharging wherever it is
            // set, including Reset, which changes the flag without raising events or stopping the
            // sound.
            this.ObserveEveryValueChanged(x => x.IsOnCharging)
                .TakeUntilDestroy(this)
                .Subscribe((isActive) => { chargeEffectParent.SetActive(isActive); });
        }
        #endregion

        #region privateメソッド
        /// <summary>
        /// チャージ開始時に行う処理
        /// </summary>
        private void StartCharge()
        {
            IsOnCharging = true;
            soundPlayer.Play(chargeSE);
            onChargeStarted.OnNext(Unit.Default);
        }

        /// <summary>
        /// チャージ終了時に行う処理
        /// </summary>
        private void FinishCharge()
        {
            IsOnCharging = false;
            soundPlayer.Stop();
            onChargeFinished.OnNext(Unit.Default);
        }

        /// <summary>
        /// チャージできる状態かどうか
        /// </summary>
        private bool CanCharge()
        {
            // マルチ時はカメラの映像外でチャージできないようにする
            if(gameState.IsMultiPlay() && !playerCamera.IsPlayerInViewport(player))
            {
                return false;
            }

            // Apart from the multiplayer viewport check, charging needs both the Charge action
            // permission and the parameter flag, and either one being false refuses the press.
            return actionBehaviour.CanAction(PlayerActions.Charge) &&
                   parameters.CanGaugeCharge;
        }
        
        private void SetUpChargeEffect()
        {
            // The prefab is chosen once here, so an ability gained after Start does not swap the
            // effect.
            var effectPrefab = chargeEffectNormalPrefab;
            // ゲージショットアップを持っていたら
            if (player.AbilitySlot.HasAnyAbility(AbilityType.PrinceOfFervor))
            {
                effectPrefab = chargeEffectSpecialPrefab;
            }
            
            Instantiate(effectPrefab, chargeEffectParent.transform);
            
            // The effect is hidden right away so it does not show before the first charge.
            chargeEffectParent.SetActive(false);
        }
        #endregion
    }
}
