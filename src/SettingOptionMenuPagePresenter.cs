/*
 * Drives an option menu page: it builds one item per content entry from the model's content
 * builder, tracks which entry is selected, and turns stick, submit, cancel and restore-default
 * input into model updates followed by a redraw of the item and the page. Selecting an item stores
 * its refreshed content and view in selectedContent and selectedItem, and the stick, hold and
 * submit handlers then read them. Holding the stick on a Sound entry repeats the change on a timer
 * kept in inputDisposable, which deselect, stick release and destroy clear. Cancel with a dirty
 * display setting or language first pushes a yes/no dialog; otherwise it saves and pops the page.
 * Every handler is gated by IsEnableInput.
 */
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
    public partial class SettingOptionMenuPagePresenter : BasePagePresenter
    {
        [SerializeField]
        private SettingOptionMenuPageView pageView = default;

        [SerializeField]
        private VoiceMetadata voiceMetaData = default;

        /// <summary>
        /// Seconds the stick must stay held with no new performed event before the hold counts as a
        /// long press; see OnLongTapAsObservable.
        /// </summary>
        [SerializeField]
        private float pressSeconds = 0.5f;

        /// <summary>
        /// Step period while a long press repeats; at 0.05 the value changes about 20 times per
        /// second of holding.
        /// </summary>
        [SerializeField]
        private float pressedIntervalSeconds = 0.05f;

        [Inject]
        private ISettingOptionMenuModelSetter model = default;

        [Inject]
        private IScreenService screenService = default;

        [Inject]
        private DisplaySettingManager displaySettingManager = default;

        /// <summary>
        /// Holds the repeat timer and the release listener of the current long press, so one Clear
        /// stops the repeat; it is cleared on deselect, on stick release and on destroy.
        /// </summary>
        private readonly CompositeDisposable inputDisposable = new CompositeDisposable();
        private UnityScreenNavigator.Runtime.Core.Page.PageContainer mainPageContainer = default;
        private UnityScreenNavigator.Runtime.Core.Page.PageContainer optionPageContainer = default;
        private UnityScreenNavigator.Runtime.Core.Modal.ModalContainer mainModalContainer = default;
        /// <summary>
        /// Set together with selectedItem in the select callback and null until then, which is why
        /// the stick and submit handlers check IsSelectedContent first.
        /// </summary>
        private SettingOptionItemContent selectedContent = default;
        private ISettingOptionItemSetter selectedItem = default;
        private bool IsSelectedContent => selectedContent != null;
        /// <summary>
        /// Result of the last test voice, kept so PlayTestVoice can stop it before starting the
        /// next one.
        /// </summary>
        private PlaySoundResult playSoundResult;
        /// <summary>
        /// True from the start of ChangeLocaleAsync; while it is set, IsEnableInput rejects all
        /// input.
        /// </summary>
        private bool isDelayLocalChange = false;

        public override void DidPushEnter()
        {
            SetPlayableNearlyEndTime();
        }

        public override IEnumerator Initialize()
        {
            IOptionModel optionModel = model.OptionModel;
            // All three containers are dereferenced on every IsEnableInput call, so these keys
            // must resolve.
            mainPageContainer = UnityScreenNavigator.Runtime.Core.Page.PageContainer.Find(optionModel.MainPageContainerKey);
            optionPageContainer = UnityScreenNavigator.Runtime.Core.Page.PageContainer.Find(optionModel.OptionKeyData.OptionPageContainerKey);
            mainModalContainer = UnityScreenNavigator.Runtime.Core.Modal.ModalContainer.Find(optionModel.MainModalContainerKey);

            model.Initialize();

            pageView.ScrollView.SetMultiplayerEventSystem(optionModel.MultiplayerEventSystem);
            var contentList = model.ContentBuilder.BuildContentList(optionModel.OptionType);
            for (int i = 0; i < contentList.Count; i++)
            {
                // Copied per iteration: the for variable i is shared by all iterations, so
                // closures capturing it directly would all see the final count.
                int selectIndex = i;
                SettingOptionItemContent content = contentList[i];
                ISettingOptionItemSetter item = pageView.CreateItem();
                item.SetContent(content);

                item.Button.OnSelectCallback
                    .Where(_ => IsEnableInput())
                    .TakeUntilDestroy(this)
                    .Subscribe(_ =>
                    {
                        // Stores the builder's refreshed copy of this entry rather than the
                        // captured one, then moves the cursor and the scroll position to this
                        // item.
                        selectedContent = model.ContentBuilder.RefreshContent(content);
                        selectedItem = item;
                        pageView.Cursor.SetPosition(item.Button.Transform);
                        pageView.ScrollView.SetSelectIndex(selectIndex);
                        pageView.ScrollView.Scroll(selectIndex, false);
                        RefreshPageView();
                    });

                item.Button.OnDeselectCallback
                    .Where(_ => IsEnableInput())
                    .TakeUntilDestroy(this)
                    .Subscribe(_ =>
                    {
                        // Cursor移動時の移動音
                        Sound.SE.CursorB();
                        // Stops any long-press repeat, so a held stick cannot keep changing the
                        // item that just lost selection.
                        inputDisposable.Clear();
                    });
            }

            InputAction leftStickAction = optionModel.UIActions.LeftStick;
            
            // 左スティック(スワイプ)入力
            leftStickAction
                .PerformedAsObservable()
                .Select(value => value.ReadValue<Vector2>())
                .Where(axis => Mathf.Abs(axis.x) > 0.0F)
                .Where(_ => IsSelectedContent)
                .Where(_ => IsEnableInput())
                .TakeUntilDestroy(this)
                .Subscribe(axis =>
                {
                    // Any performed event with a nonzero horizontal part steps the value once in
                    // the sign of x; vertical-only motion is filtered out above.
                    RefreshItem(axis);
                    PlayTestVoice();
                    UpdateGuideScrollText();
                });

            // 左スティック(長押し)判定の開始
            OnLongTapAsObservable(leftStickAction, pressSeconds)
                .Where(_ => IsSelectedContent)
                .Where(_ => selectedContent.ItemType == SettingOptionItem.ItemType.Sound)
                .Where(_ => IsEnableInput())
                .Select(value => value.ReadValue<Vector2>())
                .Where(axis => Mathf.Abs(axis.x) > 0.0F)
                .TakeUntilDestroy(this)
                .Subscribe(axis =>
                {
                    // 左スティックの入力中
                    Observable
                        .Interval(TimeSpan.FromSeconds(pressedIntervalSeconds), Scheduler.MainThreadIgnoreTimeScale)
                        .Subscribe(_ =>
                        {
                            // Reuses the axis captured when the long press was detected, so the
                            // direction stays fixed for the whole hold. Held for 1 second in
                            // total, the press is detected at 0.5 and about 10 steps follow before
                            // release.
                            RefreshItem(axis);
                        })
                        .AddTo(inputDisposable);

                    // 左スティックの入力を終了
                    optionModel.UIActions.LeftStick.CanceledAsObservable()
                        .Subscribe(_ =>
                        {
                            // On release the voice plays once for the final value, then Clear
                            // disposes both the timer and this listener itself.
                            PlayTestVoice();
                            inputDisposable.Clear();
                        })
                        .AddTo(inputDisposable);
                });

            // Submitボタンの入力
            optionModel.UIActions.Submit.PerformedAsObservable()
                .Where(_ => IsSelectedContent)
                .Where(_ => IsEnableInput())
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                   RefreshItemSubmit();
                });

            // BackAction入力
            optionModel.OnCancel
                .Where(_ => IsEnableInput())
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Display changes are checked first, so with both display and language dirty
                    // only the display dialog appears on this cancel.
                    if (model.IsDisplayDirty())
                    {
                        PushDisplayDialog();
                        Sound.SE.DecidedB();
                    }
                    else if (model.IsTextLanguageDirty() || model.IsVoiceLanguageDirty())
                    {
                        PushLocalDialog();
                        Sound.SE.DecidedB();
                    }
                    else
                    {
                        // Nothing is dirty, so the page saves and closes with the cancel sound.
                        PopPage();
                    }

                });

            // RestoreDefaultの入力
            optionModel.UIActions.RestoreDefault.PerformedAsObservable()
                .Where(_ => IsEnableInput())
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Passes the list built above; RestoreDefault rebuilds its own list after the
                    // reset.
                    RestoreDefault(contentList);
                });

            yield break;
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        /// <summary>
        /// Input is accepted only when no page or modal container is transitioning, no modal is
        /// open, no locale change is running and this object is active in the hierarchy.
        /// </summary>
        private bool IsEnableInput()
        {
            // 何かしらのトランジション中は入力を無効にする
            return !mainPageContainer.IsInTransition
                && !mainModalContainer.IsInTransition
                && !optionPageContainer.IsInTransition
                && mainModalContainer.Modals.Count <= 0
                && !isDelayLocalChange
                && gameObject.activeInHierarchy;
        }

        private void RefreshPageView()
        {
            // Only Difficulty entries show a caption, keyed by the entry's own caption key; every
            // other type hides it.
            switch (selectedContent.ItemType)
            {
                case SettingOptionItem.ItemType.Difficulty:
                    pageView.SetActiveCaptionText(true);
                    pageView.SetCaptionTextEntryKey(selectedContent.CaptionTextEntryKey);
                    break;
                default:
                    pageView.SetActiveCaptionText(false);
                    break;
            }

            UpdateGuideScrollText();
        }

        private IObservable<InputAction.CallbackContext> OnLongTapAsObservable(InputAction inputAction, float pressSeconds)
        {
            // Throttle emits the last performed context only after pressSeconds pass with no
            // further performed event, and TakeUntil ends the attempt when the stick is released.
            // A press held still from 0 fires at 0.5, while a release at 0.3 fires nothing.
            // RepeatUntilDestroy resubscribes after each release so the next press can be
            // detected.
            return inputAction
                .PerformedAsObservable().Throttle(TimeSpan.FromSeconds(pressSeconds), Scheduler.MainThreadIgnoreTimeScale)
                .TakeUntil(inputAction.CanceledAsObservable())
                .RepeatUntilDestroy(this);
        }

        private void RefreshItem(Vector2 axis)
        {
            // The cursor sound plays only when the arrow for that direction is active, but
            // OnSelect still runs for either sign, so the model decides whether the value moves.
            if (axis.x > 0.0F && selectedContent.IsActiveRightArrow)
            {
                Sound.SE.CursorB();
            }
            else if (0.0F > axis.x && selectedContent.IsActiveLeftArrow)
            {
                Sound.SE.CursorB();
            }
            model.OnSelect(selectedContent, axis.x);
            // Content is rebuilt after the model changes so the item view and the page show the
            // new value.
            selectedContent = model.ContentBuilder.RefreshContent(selectedContent);
            selectedItem.SetContent(selectedContent);
            RefreshPageView();
        }

        private void RefreshItemSubmit()
        {
            // 決定音
            Sound.SE.CursorB();
            // Passes true instead of an axis; the rest matches RefreshItem.
            model.OnSelect(selectedContent, true);
            selectedContent = model.ContentBuilder.RefreshContent(selectedContent);
            selectedItem.SetContent(selectedContent);
            RefreshPageView();
        }

        private void PlayTestVoice()
        {
            // The test voice plays only for the Voice sound entry, and only when the voice
            // metadata names a clip.
            if (selectedContent.SoundOptionButtonType != SoundOptionButtonType.Voice)
            {
                return;
            }

            if (voiceMetaData != null && !string.IsNullOrEmpty(voiceMetaData.Voice))
            {
                // Stops the previous play so quick repeated steps don't stack test voices.
                playSoundResult?.ActingVariation.Stop();
                playSoundResult = MasterAudio.PlaySound(
                    voiceMetaData.Voice);
            }
        }

        private void PushLocalDialog()
        {
            mainModalContainer.Push(model.YesNoDialogUIKeyData.YesNoDialogViewKey, true, (modal) =>
            {
                // The message key defaults to text, becomes the combined key when both languages
                // are dirty, and becomes the voice key when only voice is dirty.
                string key = model.OptionModel.OptionKeyData.TextLanguageDialogMessageKey;
                if (model.IsTextLanguageDirty() && model.IsVoiceLanguageDirty())
                {
                    key = model.OptionModel.OptionKeyData.TextAndVoiceLanguageDialogMessageKey;
                }
                else if (model.IsVoiceLanguageDirty())
                {
                    key = model.OptionModel.OptionKeyData.VoiceLanguageDialogMessageKey;
                }
                // Yes starts the locale change without waiting for it; No saves and closes the
                // page with no locale change.
                var yesNoDialogModel = new YesNoDialogModel()
                {
                    MessageEntryKey = key,
                    MultiplayerEventSystem = model.OptionModel.MultiplayerEventSystem,
                    OnYes = () => ChangeLocaleAsync().Forget(),
                    OnNo = PopPage
                };

                yesNoDialogModel.SetInputActionMapSwitcher(model.OptionModel.InputActionMapSwitcher);
                yesNoDialogModel.SetLocalVariablesDictionary(model.GetDialogLocalVariablesDictionary());

                modal.GetComponent<YesNoDialogPresenter>().SetModel(yesNoDialogModel);
            }, true);
        }

        private void PushDisplayDialog()
        {
            mainModalContainer.Push(model.YesNoDialogUIKeyData.YesNoDialogViewKey, true, (modal) =>
            {
                string key = model.OptionModel.OptionKeyData.DisplayOptionDialogMessageKey;

                // Shared by the countdown and both answers: Yes or No cancels it so the timeout
                // does not close the page a second time.
                CancellationTokenSource tokenSource = new CancellationTokenSource();
                // The same 15 seconds is passed to the dialog as DisplayTimer, so its shown
                // countdown matches the timeout.
                float duration = 15F;

                // The new display setting is applied before the dialog shows, so it is visible
                // while the user decides; it reaches prefs only through Yes.
                displaySettingManager.ApplySetting(model.DisplaySetting);
                DisplaySettingChangeRemainingTime(duration, tokenSource.Token).Forget();

                var yesNoDialogModel = new YesNoDialogModel()
                {
                    MessageEntryKey = key,
                    MultiplayerEventSystem = model.OptionModel.MultiplayerEventSystem,
                    DisplayTimer = duration,
                    OnYes = () =>
                    {
                        // Only Yes writes the setting to prefs; the page then closes without the
                        // cancel sound.
                        displaySettingManager.CommitSettingToPref(model.DisplaySetting);
                        tokenSource.Cancel();
                        PopPageNoneSE();
                    },
                    OnNo = () =>
                    {
                        tokenSource.Cancel();
                        PopPage();
                    }
                };

                yesNoDialogModel.SetInputActionMapSwitcher(model.OptionModel.InputActionMapSwitcher);
                yesNoDialogModel.SetLocalVariablesDictionary(model.GetDialogLocalVariablesDictionary());
                modal.GetComponent<YesNoDialogPresenter>().SetModel(yesNoDialogModel);
            }, true);
        }

        /// <summary>
        /// Closes the dialog as No does when the countdown runs out unanswered.
        /// </summary>
        private async UniTaskVoid DisplaySettingChangeRemainingTime(float duration, CancellationToken token)
        {
            // SuppressCancellationThrow yields true when the token was cancelled, so an answered
            // dialog returns here without popping anything.
            if (await UniTask.Delay(TimeSpan.FromSeconds(duration), cancellationToken: token).SuppressCancellationThrow()) return;
            // Closes the dialog first, then the page, which plays the cancel sound.
            mainModalContainer.Pop(true);
            PopPage();
        }

        /// <summary>
        /// ローカライズしモーダルを閉じ、選択しているオプションページに画面遷移する
        /// </summary>
        private async UniTask ChangeLocaleAsync()
        {
            // IsDirty解除しないとダイアログを開こうとしてしまう
            model.SetLoading(true);
            // Blocks all input for the rest of the change, then waits for the Yes dialog to finish
            // closing before fading out.
            isDelayLocalChange = true;
            await UniTask.WaitWhile(() => mainModalContainer.Modals.Count > 0);
            await screenService.Fade.FadeOutAsync();
            screenService.Loading.Show();
            await model.ChangeLocale();
            // This one-second wait runs on scaled time, unlike the input timers, while the screen
            // stays faded and loading is shown.
            await UniTask.Delay(TimeSpan.FromSeconds(1.0F), ignoreTimeScale: false);
            // The page is popped while hidden; only then is loading hidden and the screen faded
            // back in.
            PopPageNoneSE();
            screenService.Loading.Hide();
            await screenService.Fade.FadeInAsync();
            model.SetLoading(false);
        }

        /// <summary>
        /// Same as PopPage without the cancel sound; used after Yes on the display dialog and after
        /// a locale change.
        /// </summary>
        private void PopPageNoneSE()
        {
            pageView.Cursor.Complete();
            model.Save();
            optionPageContainer.Pop(true);
        }

        /// <summary>
        /// Completes the cursor and saves the model before popping, so each exit through these two
        /// methods persists the settings.
        /// </summary>
        private void PopPage()
        {
            Sound.SE.CancelA();
            pageView.Cursor.Complete();
            model.Save();
            optionPageContainer.Pop(true);
        }

        /// <summary>
        /// Resets through the model, rebuilds the list and rewrites each button by index, so
        /// pageView.Buttons must follow content order, as Initialize creates them. The selected
        /// content is re-read at the scroll view's selected index; selectedItem is left alone
        /// because its button is rewritten in the loop.
        /// </summary>
        private void RestoreDefault(IReadOnlyList<SettingOptionItemContent> contentList)
        {
            // 決定音
            Sound.SE.DecidedB();
            model.RestoreDefault(contentList);
            contentList = model.ContentBuilder.BuildContentList(model.OptionModel.OptionType);
            selectedContent = contentList[pageView.ScrollView.SelectButtonIndex.Value];
            for (int i = 0; i < contentList.Count; i++)
            {
                pageView.Buttons[i].SetContent(contentList[i]);
            }
            RefreshPageView();
        }

        private void UpdateGuideScrollText()
        {
            pageView.SetContentGuideScrollText(selectedContent.GuideTextEntryKey);
        }

        private void OnDestroy()
        {
            // Unregisters from the view and stops any long-press repeat still running.
            pageView.RemoveLifecycleEvent(this);
            inputDisposable.Clear();
        }
    }
}
