/*
 * Runs a pressure or blast switch in four modes: one-shot, timed undo, on only while held, and
 * toggle with a cool-down. Non-trigger colliders reported by triggerEvent and BallExplosionDamage
 * hits both enter OnSwitchTriggered. It ignores presses while a switch animation plays or the cool
 * timer runs. State changes come back through OnPressed to refresh the material and animation.
 * FixedUpdate works with the stay counter to turn a SelfRecovery switch off once nothing rests on
 * it.
 */
using UnityEngine;
using UniRx;
using Animancer;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class GenericSwitch : SwitchGimmick
    {
        public enum ButtonType
        {
            OneShotOnly,
            UndoWithTime,
            SelfRecovery,
            Repeatedly,
        }

        [SerializeField, Header("スイッチタイプ")]
        private ButtonType buttonType;
        [SerializeField, Header("元に戻るまでの時間")]
        private float undoTime;
        [SerializeField]
        private float repeatedlyCoolTime;
        [SerializeField]
        private AnimancerComponent animancer;
        [SerializeField]
        private AnimationClip switchOffClip;
        [SerializeField]
        private AnimationClip switchOnClip;
        [SerializeField]
        private TriggerEventObserver triggerEvent;
        [SerializeField]
        private DamageReciever damageReciever;
        [SerializeField]
        private MeshRenderer buttonRenderer;
        [SerializeField]
        private Material defaultMaterial;
        [SerializeField]
        private Material oneShotMaterial;
        [SerializeField]
        private Material undoWithTimeMaterial;
        [SerializeField]
        private Material selfRecoveryMaterial;
        [SerializeField]
        private Material repeatedlyMaterial;
        [SerializeField, SoundGroup]
        private string switchOnSE = "";
        [SerializeField, SoundGroup]
        private string switchOffSE = "";
        private InternalTimer undoTimer;
        private InternalTimer coolTimer;
        /// <summary>
        /// Holds the subscription that clears isOnPlayingAnimation for the current clip; cleared
        /// when a newer clip starts.
        /// </summary>
        readonly CompositeDisposable disposables = new CompositeDisposable();
        /// <summary>
        /// Counts the non-trigger colliders reported since the last counted FixedUpdate, and is
        /// reset there after the SelfRecovery check.
        /// </summary>
        private int pressedObjectCount;
        private bool isOnPlayingAnimation;

        private bool IsPressable
            => !isOnPlayingAnimation && !coolTimer.IsActive;

        protected override void OnLoaded()
        {
            // A restored timed switch restarts its countdown at the full undoTime, since only the
            // on state is saved.
            if (buttonType == ButtonType.UndoWithTime && IsSwitchOn)
            {
                undoTimer.Start(undoTime);
            }

            UpdateSwitchMaterial();
            PlaySwitchAnimation(IsSwitchOn);
        }

        void Awake()
        {
            undoTimer = new InternalTimer(this);
            coolTimer = new InternalTimer(this);
        }

        private void Start()
        {
            triggerEvent.OnStay
                .TakeUntilDestroy(this)
                .Where(other => !other.isTrigger)
                .Subscribe(other =>
                {
                    // A collider resting on the switch reports on every stay, so a Repeatedly
                    // switch toggles again each time the animation and the cool time have passed.
                    OnSwitchTriggered();
                    ++pressedObjectCount;
                });

            undoTimer.OnFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    SetIsSwitchOn(false);
                    MasterAudio.PlaySoundAndForget(switchOffSE);
                });

            OnPressed
                .TakeUntilDestroy(this)
                .Subscribe(value =>
                {
                    UpdateSwitchMaterial();
                    PlaySwitchAnimation(value);
                });

            damageReciever.OnRecieved
                .TakeUntilDestroy(this)
                .Subscribe(recievedDamage =>
                {
                    // Only ball explosions press the switch, and they do not add to
                    // pressedObjectCount. A SelfRecovery switch they turn on therefore goes off at
                    // the next counted FixedUpdate unless something rests on it.
                    if (recievedDamage.Damage is BallExplosionDamage)
                    {
                        OnSwitchTriggered();
                    }
                });

            UpdateSwitchMaterial();
        }

        private void FixedUpdate()
        {
            // When physics is not auto-simulated, neither the recovery check nor the counter reset
            // runs, so counts build up until auto simulation resumes.
            if (!Physics.autoSimulation)
            {
                return;
            }

            // Example: a ball rolls off and no stay arrives before the next FixedUpdate, so the
            // count is 0 and the switch goes off.
            if (buttonType == ButtonType.SelfRecovery
                && IsSwitchOn
                && pressedObjectCount <= 0)
            {
                SetIsSwitchOn(false);
            }

            pressedObjectCount = 0;
        }

        private void OnDestroy()
        {
            disposables.Dispose();
        }

        private void OnSwitchTriggered()
        {
            if (!IsPressable)
            {
                return;
            }

            switch (buttonType)
            {
                case ButtonType.OneShotOnly:
                    if (!IsSwitchOn)
                    {
                        SetIsSwitchOn(true);
                        MasterAudio.PlaySoundAndForget(switchOnSE);
                    }
                    break;

                case ButtonType.UndoWithTime:
                    if (!IsSwitchOn)
                    {
                        SetIsSwitchOn(true);
                        MasterAudio.PlaySoundAndForget(switchOnSE);
                        undoTimer.Start(undoTime);
                    }
                    break;

                case ButtonType.SelfRecovery:
                    if (!IsSwitchOn)
                    {
                        SetIsSwitchOn(true);
                        MasterAudio.PlaySoundAndForget(switchOnSE);
                    }
                    break;

                case ButtonType.Repeatedly:
                    // Starting the cool timer here spaces out the toggles caused by a held
                    // collider; only this mode uses it.
                    SetIsSwitchOn(!IsSwitchOn);
                    MasterAudio.PlaySoundAndForget(switchOnSE);
                    coolTimer.Start(repeatedlyCoolTime);
                    break;
            }
        }

        private void UpdateSwitchMaterial()
        {
            var material = defaultMaterial;

            if (IsSwitchOn)
            {
                // The off state always shows defaultMaterial, and the fallback arm covers values
                // outside the enum.
                material = buttonType switch
                {
                    ButtonType.OneShotOnly => oneShotMaterial,
                    ButtonType.UndoWithTime => undoWithTimeMaterial,
                    ButtonType.SelfRecovery => selfRecoveryMaterial,
                    ButtonType.Repeatedly => repeatedlyMaterial,
                    _ => oneShotMaterial,
                };
            }
            buttonRenderer.material = material;
        }

        private void PlaySwitchAnimation(bool isOn)
        {
            // Returns before raising isOnPlayingAnimation, so a switch whose animancer object is
            // inactive stays pressable.
            if (!animancer.gameObject.activeInHierarchy)
            {
                return;
            }

            // Disposing the earlier completion subscription means only the newest clip's
            // completion clears the flag.
            disposables.Clear();
            isOnPlayingAnimation = true;

            var clip = isOn
                ? switchOnClip
                : switchOffClip;
            animancer.Stop();
            animancer.PlayAsObservable(clip)
                .Subscribe(_ => isOnPlayingAnimation = false)
                .AddTo(disposables);
        }
    }
}
