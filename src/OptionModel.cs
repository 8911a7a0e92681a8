/*
 * Shared state and event hub for the option menu. It holds the player's input objects, the current
 * option type, and the injected key and button data, exposing them read-only through IOptionModel
 * while IOptionModelSetter writes them. Presenters report cancel, exit, pop-enter and submit
 * through its methods, which push into Subjects that other code observes through the matching
 * IObservable properties. UIActions and GetUserIndex use the stored input objects without null
 * checks, so InitInputActionMapSwitcher has to run before they are read. Dispose releases the
 * current InputActionMapSwitcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using Zenject;

namespace Gardador.SBW
{
  public class OptionModel : IOptionModelSetter, IOptionModel, IDisposable
  {
    public OptionType OptionType => optionType;
    public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
    public string MainModalContainerKey => mainContainerKeyData.MainModalContainerKey;
    public IObservable<Unit> OnCancel => onCancel;
    public IObservable<Unit> OnExitMainMenu => onExitMainMenu;
    public IObservable<Unit> OnPostWillPopEnterMainMenu => onPostWillPopEnterMainMenu;
    public IObservable<OptionButtonType> OnSubmitMainMenu => onSubmitMainMenu;
    public IOptionKeyData OptionKeyData => optionKeyData;
    public PlayerInput PlayerInput => playerInput;
    public MultiplayerEventSystem MultiplayerEventSystem => multiplayerEventSystem;
    public InputSystemUIInputModule UIInputModule => uiInputModule;

    public int CurrentWorld => selectedStageModel.World;
    /// <summary>
    /// True while either the selected-stage model or the stage select map model reports a scene
    /// load; the main menu presenter blocks input on this.
    /// </summary>
    public bool IsLoadingScene => selectedStageModel.IsLoadingScene || stageSelectMapModel.IsLoadingScene;
    public ISoundOptionButtonsData SoundOptionButtonsData => soundOptionButtonsData;
    public InputActionMapSwitcher InputActionMapSwitcher => inputActionMapSwitcher;
    /// <summary>
    /// Reads through the current switcher, so after InitInputActionMapSwitcher replaces it, the UI
    /// actions of the new switcher are returned.
    /// </summary>
    public Gardador.SBW.InputImposter.InputActions.UIActions UIActions => inputActionMapSwitcher.InputActions.UI;
    public IYesNoDialogUIKeyData YesNoDialogUIKeyData => yesNoDialogUIKeyData;

    [Inject] private IMainContainerKeyData mainContainerKeyData;
    [Inject] private IOptionKeyData optionKeyData;
    [Inject] private IOptionButtonsData optionButtonsData;
    [Inject] private ISoundOptionButtonsData soundOptionButtonsData;
    [Inject] private IStageSelectMapModelSetter stageSelectMapModel;
    [Inject] private ISelectedStageModel selectedStageModel;
    [Inject] private IYesNoDialogUIKeyData yesNoDialogUIKeyData;

    private readonly UserNameGetter userNameGetter = new();
    private readonly Subject<Unit> onCancel = new();
    private readonly Subject<Unit> onExitMainMenu = new();
    private readonly Subject<Unit> onPostWillPopEnterMainMenu = new();
    private readonly Subject<OptionButtonType> onSubmitMainMenu = new();
    private static readonly string TitleSceneName = "Title";

    private PlayerInput playerInput;
    private InputActionMapSwitcher inputActionMapSwitcher;
    private OptionType optionType;
    private MultiplayerEventSystem multiplayerEventSystem;
    private InputSystemUIInputModule uiInputModule;


    public bool IsActiveControlPlayerPanel()
    {
      // タイトルではコントローラー操作を行わないようにする
      if (SceneManager.GetSceneByName(TitleSceneName).IsValid())
      {
        return false;
      }

      // Counts only Gamepad devices, so this is true with two or more gamepads connected; one
      // gamepad plus a keyboard gives false.
      return InputSystem.devices.Where(device => device is Gamepad).Count() > 1;
    }

    public string GetUserName()
    {
      var userIndex = GetUserIndex();
      // The user index is the PlayerInput's playerIndex, which is passed to the name getter.
      return userNameGetter.GetUserNameText(userIndex);
    }

    public int GetUserIndex()
    {
      return playerInput.playerIndex;
    }

    public void SetOptionType(OptionType type)
    {
      optionType = type;
    }

    public void InitInputActionMapSwitcher(PlayerInput playerInput)
    {
      this.playerInput = playerInput;
      // Any previous switcher is disposed before a new one is built for the given PlayerInput, so
      // calling this again replaces the switcher rather than adding a second one.
      inputActionMapSwitcher?.Dispose();
      inputActionMapSwitcher = new InputActionMapSwitcher(playerInput);
    }

    public void SetMultiplayerEventSystem(MultiplayerEventSystem multiplayerEventSystem)
    {
      this.multiplayerEventSystem = multiplayerEventSystem;
    }

    public void SetUIInputModule(InputSystemUIInputModule uiInputModule)
    {
      this.uiInputModule = uiInputModule;
    }

    public IReadOnlyList<OptionButtonType> FindShowOptionButtonTypeList(OptionType type)
    {
      return optionButtonsData.FindShowOptionButtonTypeList(type);
    }

    public string FindButtonLabelTextEntryName(OptionButtonType type)
    {
      return optionButtonsData.FindLabelTextEntryName(type);
    }

    public string FindButtonDescriptionTextEntryName(OptionButtonType type)
    {
      return optionButtonsData.FindDescriptionTextEntryName(type);
    }


    public async UniTask LoadStageSelectMapSceneAsync(int worldNumber)
    {
      await stageSelectMapModel.LoadStageSelectMapSceneAsync(worldNumber);
    }

    public void Cancel()
    {
      // Subjects emit synchronously to current subscribers only, so a cancel raised before anyone
      // subscribes is not replayed.
      onCancel.OnNext(Unit.Default);
    }

    public void DisableInput()
    {
      // Each input object is null-checked, so calling this before the setters have run disables
      // only the parts that already exist.
      if (multiplayerEventSystem != null)
      {
        multiplayerEventSystem.enabled = false;
      }
      if (uiInputModule != null)
      {
        uiInputModule.enabled = false;
      }
      if (inputActionMapSwitcher != null && inputActionMapSwitcher.InputActions != null)
      {
        inputActionMapSwitcher.InputActions.Disable();
      }
    }

    /// <summary>
    /// Mirrors DisableInput and turns the same three input parts back on, each only if it exists.
    /// </summary>
    public void EnableInput()
    {
      if (multiplayerEventSystem != null)
      {
        multiplayerEventSystem.enabled = true;
      }
      if (uiInputModule != null)
      {
        uiInputModule.enabled = true;
      }
      if (inputActionMapSwitcher != null && inputActionMapSwitcher.InputActions != null)
      {
        inputActionMapSwitcher.InputActions.Enable();
      }
    }

    public void ExitMainMenu()
    {
      onExitMainMenu.OnNext(Unit.Default);
    }

    public void PostWillPopEnterMainMenu()
    {
      onPostWillPopEnterMainMenu.OnNext(Unit.Default);
    }

    public void SubmitMainMenu(OptionButtonType type)
    {
      onSubmitMainMenu.OnNext(type);
    }

    public void Dispose()
    {
      // Only the switcher is released here; the Subjects are left open.
      inputActionMapSwitcher?.Dispose();
    }
  }
}
