/*
 * Runs a drill-kick switch in three modes: on once, toggle on every kick, or on with a timer that
 * turns it back off. Kicks go through OnSwitchTriggered into SetIsSwitchOn, and its OnPressed
 * emission drives UpdateGearSwitch to swap materials and play the clip. StartUndoTimer starts the
 * undo timer and the shared tick sound together, and the timer's finish turns the switch off and
 * stops that sound. OnLoaded repeats the refresh because a load sets IsSwitchOn without emitting
 * OnPressed.
 */
using UniRx;
using UnityEngine;
using Animancer;
using DarkTonic.MasterAudio;
using Zenject;

namespace Gardador.SBW
{
    public class GearSwitch : SwitchGimmick
    {
        public enum ButtonType
        {
            OneShotOnly,
            Repeatedly,
            UndoWithTime,
        }

        [SerializeField, Header("スイッチタイプ")]
        protected ButtonType buttonType;
        [SerializeField, Header("元に戻るまでの時間")]
        private float undoTime;
        [SerializeField]
        private DrillKickReciever drillKickReciever;
        [SerializeField]
        private AnimancerComponent animancer;
        [SerializeField]
        private AnimationClip switchOffClip;
        [SerializeField]
        private AnimationClip switchOnClip;
        [SerializeField]
        private MeshRenderer[] switchRenderers;
        [SerializeField]
        private Material switchOffMaterial;
        [SerializeField]
        private Material oneShotSwitchOnMaterial;
        [SerializeField]
        private Material repeatedlySwitchOffMaterial;
        [SerializeField]
        private Material repeatedlySwitchOnMaterial;
        [SerializeField]
        private Material undoWithTimeSwitchMaterial;
        [SerializeField, SoundGroup]
        private string switchOnSE = "";
        [SerializeField, SoundGroup]
        private string tictacSE = "";
        [SerializeField, SoundGroup]
        private string switchOffSE = "";
        /// <summary>
        /// Built in Awake so that Start can subscribe to OnFinished and OnLoaded can restart it
        /// once Awake has run.
        /// </summary>
        private InternalTimer undoTimer;
        private readonly CompositeDisposable repeatedButtonDisposables = new();
        [Inject]
        private IGearSwitchTictacSoundPlayer tictacSoundPlayer;

        protected override void OnLoaded()
        {
            // A restored on state of a timed switch starts a fresh countdown of the full undoTime,
            // and the tick sound with it.
            if (buttonType == ButtonType.UndoWithTime && IsSwitchOn)
            {
                StartUndoTimer();
            }
            UpdateGearSwitch(IsSwitchOn);
        }

        private void Awake()
        {
            undoTimer = new InternalTimer(this);
        }

        private void Start()
        {
            drillKickReciever.OnRecieved
                .TakeUntilDestroy(this)
                .Subscribe(_ => OnSwitchTriggered());

            undoTimer.OnFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Ends the countdown started by StartUndoTimer: turns the switch off, plays
                    // the off sound and releases the tick sound count taken when it started.
                    SetIsSwitchOn(false);
                    MasterAudio.PlaySoundAndForget(switchOffSE);
                    tictacSoundPlayer.Stop(tictacSE);
                });

            // Every SetIsSwitchOn call refreshes the visuals, including repeats of the same value
            // and calls made by other objects.
            OnPressed
                .TakeUntilDestroy(this)
                .Subscribe(value => UpdateGearSwitch(value));

            UpdateGearSwitch(IsSwitchOn);
        }

        private void UpdateGearSwitch(bool value)
        {
            UpdateSwitchColor();
            PlaySwitchAnimation(value);
        }

        private void PlaySwitchAnimation(bool value)
        {
            // A Repeatedly switch ignores the value and plays the on clip, then the off clip once
            // that completes, so each kick looks like a press and release. Clearing first drops
            // the chain of an earlier kick.
            if (buttonType == ButtonType.Repeatedly)
            {
                repeatedButtonDisposables.Clear();
                animancer.PlayAsObservable(switchOnClip)
                    .Subscribe(_ => animancer.Play(switchOffClip))
                    .AddTo(repeatedButtonDisposables);
                return;
            }

            var clip = value
                ? switchOnClip
                : switchOffClip;
            animancer.Play(clip);
        }

        private void UpdateSwitchColor()
        {
            switch (buttonType)
            {
                case ButtonType.OneShotOnly:
                    var onemat = IsSwitchOn
                        ? oneShotSwitchOnMaterial
                        : switchOffMaterial;
                    SetColorMaterial(onemat);
                    break;

                case ButtonType.Repeatedly:
                    var rematmat = IsSwitchOn
                        ? repeatedlySwitchOnMaterial
                        : repeatedlySwitchOffMaterial;
                    SetColorMaterial(rematmat);
                    break;

                case ButtonType.UndoWithTime:
                    var undomat = IsSwitchOn
                        ? undoWithTimeSwitchMaterial
                        : switchOffMaterial;
                    SetColorMaterial(undomat);
                    break;
            }
        }

        /// <summary>
        /// A one-shot switch reacts only while off. A Repeatedly switch flips on every kick, so two
        /// kicks return it to off. A timed switch ignores kicks while on, so they do not extend the
        /// countdown.
        /// </summary>
        private void OnSwitchTriggered()
        {
            switch (buttonType)
            {
                case ButtonType.OneShotOnly:
                    if (!IsSwitchOn)
                    {
                        SetIsSwitchOn(true);
                        MasterAudio.PlaySoundAndForget(switchOnSE);
                    }
                    break;

                case ButtonType.Repeatedly:
                    SetIsSwitchOn(!IsSwitchOn);
                    MasterAudio.PlaySoundAndForget(switchOnSE);
                    break;

                case ButtonType.UndoWithTime:
                    if (!IsSwitchOn)
                    {
                        SetIsSwitchOn(true);
                        MasterAudio.PlaySoundAndForget(switchOnSE);
                        StartUndoTimer();
                    }
                    break;
            }
        }

        private void StartUndoTimer()
        {
            undoTimer.Start(undoTime);
            // This Play is paired with the Stop in the timer's finish handler, which keeps the
            // shared per-sound count balanced.
            tictacSoundPlayer.Play(tictacSE);
        }

        private void SetColorMaterial(Material mat)
        {
            foreach (var renderer in switchRenderers)
            {
                renderer.material = mat;
            }
        }

        private void OnDestroy()
        {
            // Ends any pending Repeatedly animation chain and lowers the shared tick count for
            // tictacSE by one. Stop ignores this when the count is already zero.
            repeatedButtonDisposables.Dispose();
            tictacSoundPlayer.Stop(tictacSE);
        }
    }
}
