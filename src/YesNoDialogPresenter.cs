/*
 * Presents a modal yes/no dialog whose content comes from a model passed in through SetModel.
 * Initialize waits for that model, finds the page and modal containers from its keys or the main
 * keys, builds either one OK button or Yes and No buttons, starts an optional countdown and wires
 * cancel input to No. Input passes only while neither container is transitioning, the presenter is
 * active and no answer has been given. Closing by push or pop reports completion to the model.
 */
using System.Collections;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using Gardador.SBW.Sound;
using TMPro;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using UnityScreenNavigator.Runtime.Foundation;
using Zenject;

namespace Gardador.SBW
{
    public class YesNoDialogPresenter : BaseModalPresenter
    {
        [SerializeField]
        private YesNoDialogModalView modalView;

        [Inject]
        private IMainContainerKeyData mainContainerKeyData;

        /// <summary>
        /// Stays null until SetModel is called; Initialize does not go past its first step until it
        /// is set.
        /// </summary>
        private IYesNoDialogModelSetter model;
        private bool isSelected;

        protected IYesNoDialogModelSetter Model => model;
        
        public void SetModel(IYesNoDialogModelSetter model)
        {
            this.model = model;
        }
        
        /// <summary>
        /// Buttons are disabled after a submit, so coming back to this modal after another one
        /// closes over it turns them on again and takes input again.
        /// </summary>
        public override IEnumerator WillPopEnter()
        {
            isSelected = false;
            modalView.SetEnableAllButton(true);
            yield break;
        }

        /// <summary>
        /// Both exit paths report CloseComplete, whether another modal is pushed on top or this one
        /// is popped.
        /// </summary>
        public override IEnumerator WillPushExit()
        {
            model.CloseComplete();
            yield break;
        }

        public override IEnumerator WillPopExit()
        {
            model.CloseComplete();
            yield break;
        }

        public override IEnumerator Initialize()
        {
            yield return new WaitWhile(() => model == null);

            // A null key in the model falls back to the main container key, so a dialog without
            // its own keys watches the main page and modal containers.
            var pageContainer = PageContainer.Find(model.PageContainerKey ?? mainContainerKeyData.MainPageContainerKey);
            var modalContainer = ModalContainer.Find(model.ModalContainerKey ?? mainContainerKeyData.MainModalContainerKey);

            modalView.ScrollView.SetMultiplayerEventSystem(model.MultiplayerEventSystem);
            modalView.ScrollView.SetSelectIndex(model.DefaultSelectIndex);

            // An OK-only dialog uses the Yes type, so submitting OK runs OnYes.
            if (model.DisplayOkOnly)
            {
                CreateButton(YesNoDialogButtonType.Yes, model.OkMessageEntryKey);
            }
            else
            {
                CreateButton(YesNoDialogButtonType.Yes, model.YesMessageEntryKey);
                CreateButton(YesNoDialogButtonType.No, model.NoMessageEntryKey);
            }

            if (model.DisplayTimer.HasValue)
            {
                DisplayTimer(model.DisplayTimer.Value).Forget();
            }
            else
            {
                modalView.TimerString.gameObject.SetActive(false);
            }

            // Cancel goes straight to OnNo. It does not set isSelected or disable the buttons the
            // way a submit does.
            model.UIActions.Cancel.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => YesNoDialogPresenter.CheckRelationOperationView(pageContainer, modalContainer, this))
                .Subscribe(_ => OnNo(modalContainer));

            modalView.SetEntryKey(model.MessageEntryKey, model.LocalVariablesDictionary);

            // Each button starts with its frame and selected color off, and the index the view
            // returns is captured for the select handler.
            void CreateButton(YesNoDialogButtonType type, string entryKey)
            {
                var button = modalView.CreateButton(type, out var index);
                button.SetEnableSelectionFrame(false);
                button.SetColor(false);
                button.SetLabelTextEntry(entryKey);

                button.Button.OnSelectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => CheckRelationOperationView(pageContainer, modalContainer, this))
                    .Subscribe(_ =>
                    {
                        modalView.ScrollView.SetSelectIndex(index);
                        modalView.ScrollView.Scroll(index, true);
                    });

                button.Button.OnDeselectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => CheckRelationOperationView(pageContainer, modalContainer, this))
                    .Subscribe(_ => { SE.CursorB(); });

                button.Button.OnSubmitCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => CheckRelationOperationView(pageContainer, modalContainer, this))
                    .Subscribe(_ => OnSubmitButton(type, modalContainer));
            }
        }

        /// <summary>
        /// Counts down once per Update frame and writes the text only when the rounded-up second
        /// changes, as two digits. For example, 5.3 shows 06, then 05 after 0.3 seconds. The loop
        /// ends once t drops below zero, and reaching the end only stops the display; it does not
        /// answer the dialog.
        /// </summary>
        private async UniTask DisplayTimer(float duration)
        {
            var previousSecond = -1;
            var t = duration;

            while (t >= 0f)
            {
                var second = Mathf.CeilToInt(t);
                if (second != previousSecond)
                {
                    previousSecond = second;
                    modalView.TimerString.text = second.ToString("D2");
                }

                await UniTask.Yield(PlayerLoopTiming.Update);
                t -= Time.deltaTime;
            }
        }

        private void OnSubmitButton(YesNoDialogButtonType type, ModalContainer modalContainer)
        {
            // Yes runs OnYes and No runs OnNo; any other type value matches neither case but still
            // locks the dialog below.
            switch (type)
            {
                case YesNoDialogButtonType.Yes:
                    OnYes(modalContainer);
                    break;
                case YesNoDialogButtonType.No:
                    OnNo(modalContainer);
                    break;
            }

            // isSelected is set after the handler runs and blocks every later input, so a dialog
            // answers only once until another modal closes over it.
            isSelected = true;
            modalView.SetEnableAllButton(false);
        }

        /// <summary>
        /// Plays the decide sound and tells the model. The top modal is popped here only when the
        /// model's IsAutoPop is true.
        /// </summary>
        private void OnYes(ModalContainer modalContainer)
        {
            SE.DecidedB();
            model.Yes();
            if (model.IsAutoPop)
            {
                modalContainer.Pop(true);
            }
        }

        private void OnNo(ModalContainer modalContainer)
        {
            SE.CancelA();
            model.No();
            if (model.IsAutoPop)
            {
                modalContainer.Pop(true);
            }
        }

        private void Awake()
        {
            modalView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            modalView.RemoveLifecycleEvent(this);
        }

        /// <summary>
        /// The shared gate for all input streams. It returns false during either container's
        /// transition, while the presenter is inactive, or after an answer; WillPopEnter clears the
        /// answer flag.
        /// </summary>
        private static bool CheckRelationOperationView(PageContainer pageContainer, ModalContainer modalContainer, YesNoDialogPresenter presenter)
        {
            return !pageContainer.IsInTransition &&
                   !modalContainer.IsInTransition &&
                   presenter.gameObject.activeInHierarchy &&
                   !presenter.isSelected;
        }
    }
}
