/*
 * Shows one message step of a tutorial on the sub page container. On initialize it switches input
 * to the UI map, loads the view's string table, fills the text and speaker icon from the current
 * MessageTutorialData, and plays a voice take if one is found for the message key. Submit and
 * Cancel both stop that voice and pop the sub container, but only when the container is not in
 * transition and the page object is active. After the pop, DidPopExit reverts the input map and
 * tells the model the step is finished, unless the model's switcher or current step has changed
 * since this page was shown.
 */
using System;
using System.Collections;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class TutorialMessagePresenter : BasePagePresenter
    {
        [SerializeField]
        private TutorialMessageView pageView;

        [Inject]
        private ITutorialModel model;

        [Inject]
        private IMessageWindowData           messageWindowData;
        [Inject]
        private IVoiceLocalizeSettings       voiceLocalizeSettings;

        // Switcher and step data this page was shown for; compared on pop to tell whether the model moved on.
        private object shownSwitcher;
        private object shownData;

        public override IEnumerator Initialize()
        {
            model.InputActionMapSwitcher.SwitchUI();
            shownSwitcher = model.InputActionMapSwitcher;
            var handle = pageView.StringTable.GetTableAsync();
            // Blocks until the table load finishes, so it is loaded before any text is set below.
            handle.WaitForCompletion();
            var tutorialSubContainer = PageContainer.Find(model.TutorialSubContainerKey);
            // Precondition: the current step must be MessageTutorialData, because the as cast
            // yields null for any other type.
            var tutorialData = model.GetTutorialData() as MessageTutorialData;
            shownData = tutorialData;

            // メッセージの設定
            pageView.UpdateText(tutorialData.MessageKey);

            // スピーカーの設定
            pageView.UpdateSpeakerIcon(messageWindowData.FindIconSprite(tutorialData.SpeakerID));

            // KeyGuideのプレイヤーインプットの設定
            pageView.keyGuideParent.keyGuidePlayerInput = model.PlayerInput;
            pageView.keyGuideParent.RefreshKeyGuides();
            
            // ボイス再生処理の開始
            var voiceName = voiceLocalizeSettings.FindTakeVoice(tutorialData.MessageKey);
            
            // Stays null when no voice take is found, and both input handlers check for that
            // before stopping playback.
            PlaySoundResult result = null;
            if (!string.IsNullOrEmpty(voiceName))
            {
                result = MasterAudio.PlaySound(voiceName);
            }

            // 次に進む処理
            model.UIActions.Submit.PerformedAsObservable().TakeUntilDestroy(this)
                .Where(_ => tutorialSubContainer.IsInTransition == false && gameObject.activeInHierarchy)
                .Subscribe(_ =>
                {
                    if (result != null)
                    {
                        result.ActingVariation.Stop();
                    }

                    // The pop leads to DidPopExit, which reports the step finished so the next
                    // step can be shown.
                    tutorialSubContainer.Pop();
                });

            // メッセージをスキップ処理：キー
            // メッセージをスキップ処理：ゲームパッド
            model.UIActions.Cancel.PerformedAsObservable().TakeUntilDestroy(this)
                .Where(_ => tutorialSubContainer.IsInTransition == false && gameObject.activeInHierarchy)
                .Subscribe(_ =>
                {
                    if (result != null)
                    {
                        result.ActingVariation.Stop();
                    }
                    tutorialSubContainer.Pop();
                });

            yield break;
        }

        public override void DidPopExit()
        {
            // A different tutorial has taken over; its switcher and steps are not ours to touch.
            if (!ReferenceEquals(shownSwitcher, model.InputActionMapSwitcher) ||
                !ReferenceEquals(shownData, model.GetTutorialData()))
            {
                return;
            }

            // Undoes the SwitchUI done in Initialize before the finish notification lets the
            // tutorial presenter move to the next step.
            model.InputActionMapSwitcher.Revert();
            model.SubTutorialFinished();
        }

        private void Awake()
        {
            // Registers this presenter for the page's lifecycle callbacks, which is how Initialize
            // and DidPopExit get called, and OnDestroy removes it again.
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
