/*
 * Presenter for the option main menu. It builds one button for each option type the model lists
 * for the current option type, and turns button select, deselect and submit events into
 * description updates, sound effects, and page or dialog pushes. Initialize finds the main page,
 * option page and main modal containers, switches input to the UI map, and sets up the buttons;
 * every handler then checks IsEnableInput against those containers. Stage exit and back-to-title
 * first ask for confirmation in a yes/no modal, where No pops the modal and restores focus.
 * OnDestroy reverts the input map switch made in Initialize.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using Gardador.SBW.Sound;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
  public class OptionMainMenuPresenter : BasePagePresenter
  {
    [SerializeField] private OptionMainMenuPageView pageView;
    [SerializeField] private TitleLoader titleLoader;

    [Inject] private IOptionModelSetter model;
    [Inject] private ISaveLoadEventSetter saveLoadEventSetter;

    private readonly CancellationTokenSource cancellationTokenSource = new();
    private static readonly string StageExitDialogMessage = "Option_Exit_Dialog_Message";
    private static readonly string TitleDialogMessage = "Option_Title_Dialog_Message";

    private UnityScreenNavigator.Runtime.Core.Page.PageContainer mainPageContainer;
    private UnityScreenNavigator.Runtime.Core.Page.PageContainer optionPageContainer;
    private UnityScreenNavigator.Runtime.Core.Modal.ModalContainer mainModalContainer;


    public override IEnumerator WillPopExit()
    {
      // Waits only while more than one page is stacked and a transition is running; if this page
      // is alone, or nothing is transitioning, it returns at once.
      yield return new WaitWhile(() => optionPageContainer.Pages.Count > 1 && optionPageContainer.IsInTransition);
    }

    public override IEnumerator WillPopEnter()
    {
      // Notifies the model's listeners before the base pop-enter routine is handed back for the
      // navigator to run.
      model.PostWillPopEnterMainMenu();
      return base.WillPopEnter();
    }

    public override IEnumerator Initialize()
    {
      mainPageContainer = UnityScreenNavigator.Runtime.Core.Page.PageContainer.Find(model.MainPageContainerKey);
      optionPageContainer =
          UnityScreenNavigator.Runtime.Core.Page.PageContainer.Find(model.OptionKeyData.OptionPageContainerKey);
      mainModalContainer = mainModalContainer =
          UnityScreenNavigator.Runtime.Core.Modal.ModalContainer.Find(model.MainModalContainerKey);
      // Switches to the UI action map; OnDestroy calls Revert to undo this.
      model.InputActionMapSwitcher.SwitchUI(model.UIInputModule);

      pageView.ScrollView.SetMultiplayerEventSystem(model.MultiplayerEventSystem);
      // Starts at the first button; the view scrolls to and selects this stored index when the
      // page is entered.
      pageView.ScrollView.SetSelectIndex(0);

      SetupButtons();

      // 閉じる
      model.OnCancel.
          TakeUntilDestroy(this).
          Where(_ => IsEnableInput()).
          Subscribe(_ =>
          {
            // Cancel does not pop a page here; it only tells the model to leave the main menu.
            model.ExitMainMenu();
          });

      yield break;
    }

    private void SetupButtons()
    {
      // ボタン
      var buttonTypes = model.FindShowOptionButtonTypeList(model.OptionType);
      var buttons = pageView.CreateButtons(buttonTypes.Count);
      for (var index = 0; index < buttonTypes.Count; index++)
      {
        var button = buttons[index].GameObject.GetComponent<IOptionButtonSetter>();
        SetupButton(index, button, buttonTypes[index]);
      }
    }

    private void SetupButton(int index, IOptionButtonSetter button, OptionButtonType buttonType)
    {
      // ボタンを設定
      button.SetType(buttonType);
      button.SetLabelText(model.FindButtonLabelTextEntryName(buttonType));
      button.SetColor(false);
      button.Button.OnSelectCallback.
          TakeUntilDestroy(this).
          Where(_ => IsEnableInput()).
          Subscribe(_ =>
          {
            // 選択したボタンに説明を表示
            pageView.DescriptionTextCursor.SetPosition(button.Button.Transform);
            pageView.DescriptionTextCursor.
                SetDescriptionTextEntryName(model.FindButtonDescriptionTextEntryName(buttonType));
            // Storing the index lets the view and OnNo reselect this button after a sub-page or
            // dialog closes.
            pageView.ScrollView.SetSelectIndex(index);
            pageView.ScrollView.Scroll(index, true);
          });
      button.Button.OnDeselectCallback.
          TakeUntilDestroy(this).
          Where(_ => IsEnableInput()).
          Subscribe(_ => { SE.CursorB(); });
      button.Button.OnSubmitCallback.
          TakeUntilDestroy(this).
          Where(_ => IsEnableInput()).
          Subscribe(_ =>
          {
            // Runs the page or dialog action for this type first, and only then publishes the type
            // through the model's submit event.
            OnSubmitButton(buttonType, optionPageContainer);
            model.SubmitMainMenu(buttonType);
          });
    }

    private void OnSubmitButton(OptionButtonType type, UnityScreenNavigator.Runtime.Core.Page.PageContainer optionPageContainer)
    {
      switch (type)
      {
        // コントローラー
        case OptionButtonType.Controller:
          SE.DecidedB();
          optionPageContainer.Push(
              model.OptionKeyData.KeyRebindOptionMenuViewKey,
              true,
              true);
          break;

        // Tips
        case OptionButtonType.Tips:
          SE.DecidedB();
          optionPageContainer.Push(model.OptionKeyData.TipsMenuViewKey, true, true);
          break;

        // 言語
        case OptionButtonType.Language:
          SE.DecidedB();
          optionPageContainer.Push(model.OptionKeyData.LanguageOptionMenuViewKey, true, true);
          break;

        // コレクションから抜ける
        case OptionButtonType.LevelSelect:
          // LevelSelect only plays the decide sound here; the model's submit event that follows
          // still carries the type.
          SE.DecidedB();
          break;

        // サウンド
        case OptionButtonType.Sound:
          SE.DecidedB();
          optionPageContainer.Push(
              model.OptionKeyData.SoundOptionMenuViewKey,
              true,
              true);
          break;

        // 環境
        case OptionButtonType.Setting:
          SE.DecidedB();
          optionPageContainer.Push(
              model.OptionKeyData.SettingMenuViewKey,
              true,
              true);
          break;

        // ライセンス
        case OptionButtonType.License:
          SE.DecidedB();
          optionPageContainer.Push(
              model.OptionKeyData.LicenseOptionMenuViewKey,
              true,
              true);
          break;

        // ステージ選択
        case OptionButtonType.StageExit:
          SE.DecidedA();
          OnStageExit();
          break;

        // タイトル
        case OptionButtonType.BackToTitle:
          SE.DecidedA();
          BackToTitle();
          break;

        // コレクションリスト
        case OptionButtonType.Collection:
          SE.DecidedA();
          // Buttons stay disabled while the collection page covers this one; the view turns them
          // back on when this page is shown again.
          pageView.SetEnableAllButton(false);
          optionPageContainer.Push(
              model.OptionKeyData.CollectionSelectMenuKey,
              true,
              true);
          break;
      }
    }

    private bool IsEnableInput()
    {
      // Input is accepted only when no page or modal container is in a transition, no modal is
      // open, no scene is loading, and this object is active, so an open yes/no dialog blocks the
      // menu buttons.
      return !mainPageContainer.IsInTransition &&
             !optionPageContainer.IsInTransition &&
             !mainModalContainer.IsInTransition &&
             mainModalContainer.Modals.Count <= 0 &&
             !model.IsLoadingScene &&
             gameObject.activeInHierarchy;
    }

    private void OnStageExit()
    {
      // The callback receives the pushed modal so that its presenter can be given a dialog model.
      // Because IsAutoPop is false, the No handler below closes the dialog itself.
      mainModalContainer.Push(model.YesNoDialogUIKeyData.YesNoDialogViewKey, true, modal =>
      {
        var yesNoDialogModel = new YesNoDialogModel
        {
            MessageEntryKey = StageExitDialogMessage,
            MultiplayerEventSystem = model.MultiplayerEventSystem,
            OnYes = () =>
            {
              // ワールド選択画面へ移動
              pageView.SetEnableAllButton(false);
              model.LoadStageSelectMapSceneAsync(model.CurrentWorld).Forget();
            },
            OnNo = () => { OnNo().Forget(); },
            IsAutoPop = false,
        };
        yesNoDialogModel.SetInputActionMapSwitcher(model.InputActionMapSwitcher);
        modal.GetComponent<YesNoDialogPresenter>().SetModel(yesNoDialogModel);
      });
    }

    private void BackToTitle()
    {
      mainModalContainer.Push(model.YesNoDialogUIKeyData.YesNoDialogViewKey, true, modal =>
      {
        var yesNoDialogModel = new YesNoDialogModel
        {
            MessageEntryKey = TitleDialogMessage,
            MultiplayerEventSystem = model.MultiplayerEventSystem,
            OnYes = () =>
            {
              pageView.SetEnableAllButton(false);
              // Saves before starting the title load, which is not awaited.
              saveLoadEventSetter.Save(false);
              titleLoader.LoadAync().Forget();
            },
            OnNo = () => { OnNo().Forget(); },
            IsAutoPop = false,
        };
        yesNoDialogModel.SetInputActionMapSwitcher(model.InputActionMapSwitcher);
        modal.GetComponent<YesNoDialogPresenter>().SetModel(yesNoDialogModel);
      });
    }

    private async UniTask OnNo()
    {
      // Waits for the modal to finish closing before reselecting, because IsEnableInput rejects
      // button events while the modal container is transitioning or holds a modal.
      await mainModalContainer.Pop(true).ToUniTask();
      pageView.ScrollView.SelectButton(pageView.ScrollView.SelectButtonIndex.Value);
    }

    private void Awake()
    {
      // Registers this presenter for the view's page lifecycle callbacks; OnDestroy removes it
      // again.
      pageView.AddLifecycleEvent(this);
    }

    private void OnDestroy()
    {
      pageView.DestroyCursor();
      pageView.RemoveLifecycleEvent(this);
      cancellationTokenSource.Cancel();
      cancellationTokenSource.Dispose();
      // Undoes the SwitchUI call made in Initialize, after the view-side cleanup.
      model.InputActionMapSwitcher.Revert();
    }
  }
}
