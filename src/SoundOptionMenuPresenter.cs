/*
 * Drives a sound options page where each row adjusts one audio mixer volume parameter in steps of
 * 0.01 on a 0 to 1 linear scale, shown as a whole percent. Initialize finds the main and option
 * page containers, builds one row per configured button type and wires cancel to stop the test
 * voice and pop the option page. Each row subscribes to select, deselect, single stick presses and
 * long presses, and the shared selectedButtonType decides which row's stick subscriptions act. The
 * repeat timers and release listeners of long presses live in compositeDisposable, which is
 * cleared on deselect, on stick release and on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.Audio;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;
using Gardador.SBW.Sound;

namespace Gardador.SBW
{
    public class SoundOptionMenuPresenter : BasePagePresenter
    {
        [SerializeField]
        private AudioMixer audioMixer;

        [SerializeField]
        private VoiceMetadata voiceMetaData;

        /// <summary>
        /// A long press fires once this many seconds pass after the last stick performed event
        /// without the stick being released.
        /// </summary>
        [SerializeField]
        private float pressSeconds;

        /// <summary>
        /// Period of the repeated volume steps while a long press is held.
        /// </summary>
        [SerializeField]
        private float pressedIntervalSeconds;

        [SerializeField]
        private SoundOptionMenuPageView pageView;

        [Inject]
        private ISoundOptionModelSetter model;

        private PageContainer mainPageContainer;

        private PageContainer optionPageContainer;

        /// <summary>
        /// Holds the repeat timer and release listener of long presses; clearing it stops the
        /// repeat.
        /// </summary>
        private readonly CompositeDisposable compositeDisposable = new();

        /// <summary>
        /// Only the row whose type matches this reacts to the stick; it is assigned only in the
        /// select callback and is not reset on deselect.
        /// </summary>
        private SoundOptionButtonType selectedButtonType;

        /// <summary>
        /// Last test voice played, kept so a new playback or a cancel can stop it first.
        /// </summary>
        private PlaySoundResult playSoundResult;

        public override IEnumerator Initialize()
        {
            var optionModel = model.OptionModel;
            pageView.ScrollView.SetMultiplayerEventSystem(optionModel.MultiplayerEventSystem);
            mainPageContainer = PageContainer.Find(optionModel.MainPageContainerKey);
            optionPageContainer = PageContainer.Find(optionModel.OptionKeyData.OptionPageContainerKey);
            // The containers are found first because IsEnableInput, used by the row callbacks,
            // reads both.
            SetupButtons();
            // Cancel is ignored while either container is in a transition or this object is
            // inactive.
            optionModel.OnCancel.TakeUntilDestroy(this)
                .Where(_ => IsEnableInput())
                .Subscribe(_ => OnCancel());
            yield break;
        }

        private void SetupButtons()
        {
            var buttonTypeList = model.OptionModel.SoundOptionButtonsData.ShowSoundOptionButtonTypeList;
            // Row i is paired with type i, and i is also the index the scroll view scrolls to when
            // that row is selected.
            var buttonList = pageView.CreateButtons(buttonTypeList.Count);
            for (int i = 0; i < buttonTypeList.Count; i++)
            {
                var button = buttonList[i].GameObject.GetComponent<ISoundOptionButtonSetter>();
                SetupButton(i, button, buttonTypeList[i]);
            }
        }

        private void SetupButton(int index, ISoundOptionButtonSetter button, SoundOptionButtonType buttonType)
        {
            var optionModel = model.OptionModel;
            var volumeParamName = optionModel.SoundOptionButtonsData.FindVolumeParameterName(buttonType);
            var defaultValue = optionModel.SoundOptionButtonsData.FindDefaultValue(buttonType);
            var maxValue = optionModel.SoundOptionButtonsData.FindMaxValue(buttonType);
			button.SetLabelText(optionModel.SoundOptionButtonsData.FindLabelTextEntryName(buttonType));

			// The mixer holds decibels; converting gives linear volume, shown floored as a
			// percent, e.g. 0.756 shows as 75.
			var current = SoundUtility.DecibelToVolume(GetCurrentVolume(volumeParamName));
            button.SetVolume(Mathf.FloorToInt(current * 100f));

            // 選択
            button.Button.OnSelectCallback.TakeUntilDestroy(this)
                .Where(_ => IsEnableInput())
                .Subscribe(_ =>
                {
                    // Recording the type lets every row's stick subscriptions filter down to the
                    // selected row.
                    selectedButtonType = buttonType;
                    pageView.Cursor.SetPosition(button.Button.Transform);
                    pageView.ScrollView.Scroll(index);
                });

            // 非選択
            button.Button.OnDeselectCallback.TakeUntilDestroy(this)
                .Where(_ => IsEnableInput())
                .Subscribe(_ =>
                {
                    SE.CursorB();
                    // Leaving a row disposes any running long-press repeat so it stops changing
                    // that row's volume.
                    this.compositeDisposable.Clear();
                });

            // 単押し
            model.UIActions.LeftStick.PerformedAsObservable().TakeUntilDestroy(this)
                .Where(_ => selectedButtonType == buttonType)
                .Select(value => value.ReadValue<Vector2>())
                .Where(axis => Mathf.Abs(axis.x) > 0f)
                .Subscribe(axis =>
                {
                    // Each performed event with a nonzero horizontal component moves the volume
                    // one step in the sign's direction; the stick's magnitude is ignored.
                    AddAxisValue(axis, volumeParamName, button);
                    // 再生中に変更があった場合は再生し直す
                    if (buttonType == SoundOptionButtonType.Voice)
                    {
                        // PlayTestVoice stops the previous playback first, so the voice restarts
                        // at the new level.
                        PlayTestVoice();
                    }
                });

            // 長押し
            this.OnLongTapAsObservable(model.UIActions.LeftStick, this.pressSeconds).TakeUntilDestroy(this)
                .Where(_ => selectedButtonType == buttonType)
                .Select(value => value.ReadValue<Vector2>())
                .Where(axis => Mathf.Abs(axis.x) > 0f)
                .Subscribe(axis =>
                {
                    // The axis read when the long press fired is reused on every tick, so the
                    // direction stays fixed until release.
                    Observable.Interval(TimeSpan.FromSeconds(pressedIntervalSeconds), Scheduler.MainThreadIgnoreTimeScale)
                        .Subscribe(_ =>
                        {
                            AddAxisValue(axis, volumeParamName, button);
                        })
                        .AddTo(this.compositeDisposable);

                    // On release the voice row replays once, and clearing disposes this listener
                    // together with the interval, since both were added to compositeDisposable.
                    optionModel.UIActions.LeftStick.CanceledAsObservable()
                        .Subscribe(_ =>
                        {
                            // 再生中に変更があった場合は再生し直す
                            if (buttonType == SoundOptionButtonType.Voice)
                            {
                                PlayTestVoice();
                            }
                            this.compositeDisposable.Clear();
                        })
                        .AddTo(this.compositeDisposable);
                });
        }

        /// <summary>
        /// Each call adds or subtracts exactly 0.01 of linear volume to the current mixer value;
        /// SetVolume does the clamping, e.g. 0.995 + 0.01 = 1.005 is stored as 1.
        /// </summary>
        private void AddAxisValue(Vector2 axis, string volumeParamName, ISoundOptionButtonSetter button)
        {
            var addValue = axis.x > 0f ? 0.01f : -0.01f;
            var current = GetCurrentVolume(volumeParamName);
            SetVolume(SoundUtility.DecibelToVolume(current) + addValue, volumeParamName, button);
        }

        private bool IsEnableInput()
        {
            // Input counts only when neither page container is in a transition and this object is
            // active in the hierarchy.
            return !mainPageContainer.IsInTransition && !optionPageContainer.IsInTransition && this.gameObject.activeInHierarchy;
        }

        private float GetCurrentVolume(string volumeParamName)
        {
            // The success flag of GetFloat is discarded, so callers get the out value as it is, in
            // decibels.
            audioMixer.GetFloat(volumeParamName, out var value);
            return value;
        }

        private void SetVolume(float value, string volumeParamName, ISoundOptionButtonSetter button)
        {
            // Without a mixer nothing changes: no sound effect, no row text, no mixer value.
            if (audioMixer == null) { return; }

            // An exact match with the current linear volume skips the sound effect and the update.
            if (value == SoundUtility.DecibelToVolume(GetCurrentVolume(volumeParamName))) { return; }

            SE.CursorB();
            // Clamping keeps the stored value in 0 to 1, so the shown percent stays within 0 to
            // 100.
            float setValue = Mathf.Clamp01(value);
            button.SetVolume(Mathf.FloorToInt(setValue * 100f));
            audioMixer.SetVolume(volumeParamName, setValue);
        }

        private void PlayTestVoice()
        {
            // Missing metadata or an empty voice name skips playback and leaves any running voice
            // playing.
            if (voiceMetaData == null || string.IsNullOrEmpty(voiceMetaData.Voice))
            {
                return;
            }
            // Stopping the previous variation first keeps a single test voice sounding.
            playSoundResult?.ActingVariation.Stop();
            playSoundResult = MasterAudio.PlaySound(voiceMetaData.Voice);
        }

        private IObservable<UnityEngine.InputSystem.InputAction.CallbackContext> OnLongTapAsObservable(
            UnityEngine.InputSystem.InputAction inputAction,
            float pressSeconds
        )
        {
            // Throttle emits once pressSeconds pass without a new performed event; a release
            // before that ends the sequence with no emission, and RepeatUntilDestroy resubscribes
            // so the next press is watched again.
            return inputAction.PerformedAsObservable()
                .Throttle(TimeSpan.FromSeconds(pressSeconds), Scheduler.MainThreadIgnoreTimeScale)
                .TakeUntil(inputAction.CanceledAsObservable())
                .RepeatUntilDestroy(this);
        }

        private void Awake()
        {
            // Registering with the page view lets the page lifecycle callbacks, such as
            // Initialize, reach this presenter.
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.DestroyCursor();
            pageView.RemoveLifecycleEvent(this);
            // Disposes any long-press repeat still running.
            compositeDisposable.Clear();
        }

        private void OnCancel()
        {
            SE.CancelA();
            // The test voice is stopped before the pop so it does not keep playing once the page
            // leaves.
            playSoundResult?.ActingVariation.Stop();

            pageView.Cursor.Complete();
            optionPageContainer.Pop();
        }
    }
}
