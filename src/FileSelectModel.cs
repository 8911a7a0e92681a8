/*
 * Holds the state and services the file-select presenter needs. It mostly forwards injected
 * dependencies and key strings, keeps the delete-target index and the loading flag, owns the input
 * action switcher, and passes title-menu resets on to the title sub-menu model.
 */
using System;
using static Gardador.SBW.InputImposter.InputActions;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
/// <summary>
/// FileSelectMenuPresenterで使用するModel
/// </summary>
public class FileSelectModel : IFileSelectModelSetter, IFileSelectModel, IDisposable
{
    [Inject] private IMainContainerKeyData mainContainerKeyData;
    [Inject] private IFileSelectKeyData    fileSelectKeyData;
    [Inject] private ITitleSubMenuModelSetter titleSubMenuModel;
    [Inject] private ISaveLoadEventSetter saveLoadEvent;
    [Inject] private ISaveDataHolder saveDataHolder;
    [Inject] private IStageImageMasterData stageImageMasterData;
    [Inject] private IFileSelectButtonData fileSelectButtonData;
    [Inject] private IAchievementService   achievementService;
    [Inject] private IStageListSettings stageListSettings;
    
    /// <summary>
    /// Stays null until SetInputActionMapSwitcher is called, so UIActions and
    /// InputActionMapSwitcher are usable only after that call.
    /// </summary>
    private  InputActionMapSwitcher inputActionMapSwitcher;
    public string MainPageContainerKey  => mainContainerKeyData.MainPageContainerKey;
    public string MainModalContainerKey => mainContainerKeyData.MainModalContainerKey;
    public string DifficultyMenuViewKey => fileSelectKeyData.DifficultyMenuViewKey;
    public IFileSelectKeyData FileSelectKeyData => fileSelectKeyData;
    
    public bool IsLoadingSavedata { get; set; }
    private int deleteFileIndex;
    public int DeleteFileIndex => deleteFileIndex;
    public ISaveLoadEventSetter SaveLoadEvent => saveLoadEvent;
    public ISaveDataHolder SaveDataHolder => saveDataHolder;
    public IStageImageMasterData StageImageMasterData => stageImageMasterData;
    public IFileSelectButtonData FileSelectButtonData => fileSelectButtonData;
    public IAchievementService     AchievementService => achievementService;
    public IStageListSettings StageListSettings => stageListSettings;

    public InputActionMapSwitcher InputActionMapSwitcher => inputActionMapSwitcher;

    /// <summary>
    /// Exposes the UI action map's Cancel and Delete actions, which the presenter listens to.
    /// </summary>
    public UIActions UIActions => inputActionMapSwitcher.InputActions.UI;
    
    public void SetInputActionMapSwitcher( PlayerInput playerInput )
    {
        // Any earlier switcher is disposed before it is replaced, so only one switcher is ever
        // owned at a time.
        inputActionMapSwitcher?.Dispose();
        inputActionMapSwitcher = new InputActionMapSwitcher( playerInput );
    }
    
    /// <summary>
    /// Not range-checked; callers pass a slot index that matches FileInfos.
    /// </summary>
    public void SetDeleteFileIndex( int value ) { deleteFileIndex = value; }

    public void ResetTitleMenuButtonList() { titleSubMenuModel.ResetTitleMenuButtonList(); }
    
    public void ResetTitleMenuCursor() { titleSubMenuModel.ResetTitleMenuCursor(); }

    /// <summary>
    /// Releases the switcher this model owns; it is safe before any switcher has been set.
    /// </summary>
    public void Dispose()
    {
        inputActionMapSwitcher?.Dispose();
    }
}
}
