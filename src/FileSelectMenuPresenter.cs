/*
 * Runs the save-file selection page. Initialize builds one button per save slot and wires submit,
 * select, deselect, cancel and delete input, and a local IsInteractable check blocks input during
 * page or modal transitions. Submitting an empty slot opens a new-game dialog whose Yes selects
 * the slot, starts a new game and pushes the difficulty page. Submitting a different loadable slot
 * switches the save number, listens for load completion and calls Load; completion then refreshes
 * achievement activities and loads the title scene. Delete confirms with a dialog, points the save
 * number at the target slot while deleting, and restores it when the deletion event arrives.
 */
using System.Collections;
using DG.Tweening;
using Gardador.SBW;
using Gardador.SBW.Sound;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Settings;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
/// <summary>
/// ファイル選択ページの管理クラス
/// </summary>
public class FileSelectMenuPresenter : BasePagePresenter
{
    /// <summary>
    /// Supplies the file buttons, scroll view, delete button and title loader; Awake registers this
    /// presenter for page lifecycle events on it.
    /// </summary>
    [SerializeField]
    private FileSelectMenuPageView pageView;
    
    /// <summary>
    /// Injected by Zenject; it carries the save/load event, key data and the selected delete index
    /// that the callbacks below share.
    /// </summary>
    [Inject] private IFileSelectModelSetter model;
    
    /// <summary>
    /// Holds the load-completion subscription made on each accepted submit. It is cleared when Load
    /// is refused, after the load completes, and on destroy, so an old subscription never calls
    /// OnSavedataLoaded again on a later load.
    /// </summary>
    private readonly CompositeDisposable loadedDisposables = new CompositeDisposable();

    public override void DidPushEnter()
    {
        // 入力デバイスの切り替えを行う
        model.InputActionMapSwitcher.SwitchUI();
        // Buttons are re-enabled here because cancel, submit and new game disable them all.
        pageView.SetEnableAllButton( true );
        // The summary-loaded subscription made in Initialize redraws the buttons once these
        // summaries arrive.
        model.SaveLoadEvent.LoadSummaries();
    }
    
    public override IEnumerator WillPopExit()
    {
        // Resets the title menu's button list before the page finishes popping.
        model.ResetTitleMenuButtonList();
        yield break;
    }
    
    public override void DidPopExit()
    {
        // 入力デバイスを元に戻す
        model.InputActionMapSwitcher.Revert( false );
        // 移動したカーソルを戻す
        model.ResetTitleMenuCursor();
    }

    /// <summary>
    /// Runs once; the two containers found here are captured by the IsInteractable closure and the
    /// cancel handler.
    /// </summary>
    public override IEnumerator Initialize()
    {
        var mainPageContainer = PageContainer.Find( model.MainPageContainerKey );
        var mainModalContainer = ModalContainer.Find( model.MainModalContainerKey );

        // 遷移中やモーダル表示中は入力を受け付けない
        bool IsInteractable( bool isModals )
        {
            if ( mainPageContainer.IsInTransition || mainModalContainer.IsInTransition )
            {
                return false;
            }

            // Every caller passes false, so any open modal, such as the yes/no dialog, blocks page
            // input.
            if ( !isModals && mainModalContainer.Modals.Count != 0 )
            {
                return false;
            }

            // False once LoadTitleScene has deactivated this object.
            return gameObject.activeInHierarchy;
        }

        model.SaveLoadEvent.OnSummaryLoaded.TakeUntilDestroy( this ).Subscribe( _ => UpdateButtons() );

        // ファイルボタンを最大数作成する
        var fileInfos = model.SaveLoadEvent.FileInfos;
        // Button i stands for FileInfos[i], and SaveFileNumber and DeleteFileIndex use the same
        // indexes.
        var fileButtons = pageView.CreateButtons( fileInfos.Length );

        // ファイルボタンに処理を設定する
        for ( var i = 0; i < fileButtons.Count; i++ )
        {
            // The for-loop variable is shared by every iteration, so each lambda needs its own
            // copy; otherwise every button would see the final value of i.
            var index   = i;
            var button  = fileButtons[ index ].GameObject.GetComponent<IFileButtonSetter>();
            button.SetColor( false );
            button.SetEnableSelectionFrame( false );
            button.SetActivePlayedIcon( false );
            // ファイル数テキストを設定する
            button.SetFileNumberText( model.FileSelectButtonData.FindFileNumberTextKey(), index + 1 );

            button.OnSubmitButton.TakeUntilDestroy( this )
                  .Where( _ => IsInteractable( false ) )
                  .Subscribe( _ =>
                   {
                       SE.DecidedB();
                  
                       // An empty slot opens the dialog, and the next check then returns because
                       // the slot is not loadable.
                       if ( !fileInfos[ index ].Loadable )
                       {
                           OpenNewGameDialog( index );
                       }

                       // Resubmitting the slot that is already current does nothing.
                       if ( index == model.SaveLoadEvent.SaveFileNumber || !fileInfos[ index ].Loadable )
                       {
                           return;
                       }
                  
                       var prevFileNumber = model.SaveLoadEvent.SaveFileNumber;
                       // The previous number is kept so it can be restored if Load refuses the
                       // request.
                       model.SaveLoadEvent.SetSaveFileNumber( index );
                  
                       // ロード処理が呼び出されない場合もあるので
                       // ここで登録しておく
                       model.SaveLoadEvent.OnSavedataLoaded.Subscribe( OnSavedataLoaded )
                            .AddTo( loadedDisposables );
                  
                       // シーン遷移に使用するロード処理を呼び出す
                       // 入力が一つでも受け付けられたらtrue、受け付けられなかったらfalseが返される
                       if ( !model.SaveLoadEvent.Load() )
                       {
                           // Load was refused, so the save number is rolled back and the
                           // subscription just added is dropped.
                           model.SaveLoadEvent.SetSaveFileNumber( prevFileNumber );
                           loadedDisposables.Clear();
                           return;
                       }
                  
                       // 呼び出し成功時はtrueが返される
                       pageView.SetEnableAllButton( false );
                       // Redraws so that the played icon moves to the newly chosen slot.
                       UpdateButtons();
                  					
                       // ロード処理に入ったら
                       model.IsLoadingSavedata = true;
                   });
            
            button.OnSelectButton.TakeUntilDestroy( this )
                  .Where( _ => IsInteractable( false ) )
                  .Subscribe( _ =>
                   {
                       button.SetColor( true );
                       button.SetEnableSelectionFrame( true );
                       // The selected slot becomes the delete target that the Delete input filter
                       // and DeleteSavedata read.
                       model.SetDeleteFileIndex( index );
                       pageView.ScrollView.SetSelectIndex( index );
                       pageView.ScrollView.Scroll( index, true );
                       UpdateDeleteButton();
                   });
            
            // Deselect only plays a cursor sound.
            button.OnDeselectButton.TakeUntilDestroy( this )
                  .Where( _ => IsInteractable( false ) )
                  .Subscribe( _ => SE.CursorB() );
        }
        
        // First draw, before the summaries requested in DidPushEnter have loaded.
        UpdateButtons();

        // キャンセル入力待ち
        model.UIActions.Cancel.PerformedAsObservable().TakeUntilDestroy( this )
             .Where( _ => IsInteractable( false ) && !model.IsLoadingSavedata )
             .Subscribe( _ =>
              {
                  // Cancel is ignored while a save is loading. Popping the page leads to
                  // WillPopExit and DidPopExit.
                  SE.CancelA();
                  pageView.SetEnableAllButton( false );
                  mainPageContainer.Pop( true );
              } );
        
        // 削除入力待ち
        model.UIActions.Delete.PerformedAsObservable().TakeUntilDestroy( this )
             .Where( _ => IsInteractable( false ) &&
                          fileInfos[model.DeleteFileIndex].Loadable &&
                          model.DeleteFileIndex != model.SaveLoadEvent.SaveFileNumber )
             .Subscribe( _ =>
              {
                  // Delete is accepted only for a loadable slot that is not the current save file,
                  // which is the same rule UpdateDeleteButton uses.
                  SE.DecidedB();
                  OpenYesNoDialog();
              } );
        
        UpdateDeleteButton();
        
        yield break;
    }
    
    private void Awake() { pageView.AddLifecycleEvent( this ); }
    
    private void OnDestroy()
    {
        loadedDisposables?.Clear();
        pageView.RemoveLifecycleEvent( this );
    }
    
    /// <summary>
    /// ファイルボタンの表示更新を行う
    /// </summary>
    private void UpdateButtons()
    {
        // Skips the redraw if the summaries arrive before Initialize has created any buttons.
        if ( pageView.FileButtons.Count <= 0 )
        {
            return;
        }
        var fileInfos = model.SaveLoadEvent.FileInfos;

        // Iterates over FileInfos.Length and indexes FileButtons with it, so there must be at
        // least as many buttons as file infos.
        for ( var i = 0; i < fileInfos.Length; i++ )
        {
            UpdateButton( pageView.FileButtons[i], i );
        }
    }

    /// <summary>
    /// ファイルボタンの表示更新を行う
    /// </summary>
    private void UpdateButton( IFileButtonSetter button, int index )
    {
        var fileInfos = model.SaveLoadEvent.FileInfos;
        // The played icon marks only the current save file.
        button.SetActivePlayedIcon( index == model.SaveLoadEvent.SaveFileNumber );

        if ( fileInfos[ index ].Loadable )
        {
            button.SetActiveDateText( true );
            button.SetActiveStageNameText( true );
            button.SetActiveStageNumberText( true );
            button.SetActiveTimeText( true );
            button.SetActiveNewGameText( false );
            button.SetActiveWorldNumberText( true );
            var summaryData    = fileInfos[ index ].Summary;
            // ステージタイトル画像、セーブデータがクリアのみの時は1-1になる
            var world    = summaryData.LastClearedWorld <= 0 ? 1 : summaryData.LastClearedWorld;
            // Zero or negative last-cleared values fall back to 1. For example, a save with
            // LastClearedWorld 0 and LastClearedStage 0 shows the image and text for world 1,
            // stage 1.
            var stageOrder = summaryData.LastClearedStage <= 0 ? 1 : summaryData.LastClearedStage;
            button.SetStageImageSprite( model.StageImageMasterData.FindSprite( world, stageOrder ) );
            // Dates follow the culture of the locale currently selected in Unity Localization.
            var currentCultureInfo = LocalizationSettings.SelectedLocale.Identifier.CultureInfo;
            // 月日時分を表示する
            var dateTimeFormatString = System.DateTime.FromFileTime( summaryData.DateTime ).ToString( "g", currentCultureInfo );
            // The date is stored as a Windows file time, and "g" formats it as a short date plus a
            // short time in that culture.
            button.SetDateText( dateTimeFormatString );
            // World numbers are 1-based and the enum is 0-based, so world 2 maps to
            // (FileSelectWorldType)1.
            button.SetStageNameText( model.FileSelectButtonData.FindWorldLabelTextKey( (FileSelectWorldType)(world - 1) ) );
            button.SetStageNumberText( model.FileSelectButtonData.FindStageNumberTextKey(), stageOrder );
            button.SetTimeText( summaryData.PlayTimeToString() );
            button.SetWorldNumberText( world );
        }
        else
        {
            // An empty slot hides every detail text and shows only the new-game text.
            button.SetEmptyStageImageSprite();
            button.SetActiveDateText( false );
            button.SetActiveStageNameText( false );
            button.SetActiveStageNumberText( false );
            button.SetActiveTimeText( false );
            button.SetActiveNewGameText( true );
            button.SetActiveWorldNumberText( false );
        }
    }

    private async void LoadTitleScene()
    {
        // Deactivating the object first makes IsInteractable return false while the title scene
        // loads.
        gameObject.SetActive( false );
        await pageView.TitleLoader.LoadAync();
    }
    
    /// <summary>
    /// 難易度選択画面に遷移する
    /// </summary>
    private void LoadFirstDifficultyScene()
    {
        var mainPageContainer = PageContainer.Find( model.MainPageContainerKey );
        mainPageContainer.Push( model.DifficultyMenuViewKey, true, true );
    }
    
    /// <summary>
    /// 削除ボタンの表示更新を行う
    /// </summary>
    private void UpdateDeleteButton()
    {
        // Reads the scroll view's selected index, not model.DeleteFileIndex.
        var index = pageView.ScrollView.SelectButtonIndex.Value;
        // 削除ボタンの有効化・無効化を行う
        // タイトル設計書の選択カーソル仕様に合うように
        var isEnable = model.SaveLoadEvent.FileInfos[ index ].Loadable;
        
        // The current save file cannot be deleted.
        if ( model.SaveLoadEvent.SaveFileNumber == index )
        {
            isEnable = false;
        }
        
        pageView.SetActiveDeleteButton( isEnable );
    }

    /// <summary>
    /// 新規ゲーム開始の確認ダイアログを開く
    /// </summary>
    private void OpenNewGameDialog( int index )
    {
        var fileSelectKeyData = model.FileSelectKeyData;
        var mainModalContainer = ModalContainer.Find( model.MainModalContainerKey );
        // The callback configures the dialog instance once the modal container has created it.
        mainModalContainer.Push( fileSelectKeyData.FileSelectDialogViewKey, true, modal =>
        {
            var yesNoDialogModel = new YesNoDialogModel
            {
                MessageEntryKey = fileSelectKeyData.FileNewGameMessageEntryKey,
                YesMessageEntryKey = fileSelectKeyData.FileNewGameYesButtonTextEntryKey,
                NoMessageEntryKey = fileSelectKeyData.FileNewGameNoButtonTextEntryKey,
                OnYes = () => StartNewGame( index ),
                OnNo = () => { SE.CancelA(); },
                OnCloseComplete = () => { pageView.ScrollView.SelectButton( pageView.ScrollView.SelectButtonIndex.Value ); }
            };
            
            // The dialog gets the shared input switcher so it can change action maps while it is
            // open.
            yesNoDialogModel.SetInputActionMapSwitcher( model.InputActionMapSwitcher );
            var yesNoDialogPresenter = modal.GetComponent<YesNoDialogPresenter>();
            yesNoDialogPresenter.SetModel( yesNoDialogModel );
        } );
    }

    /// <summary>
    /// 新規ゲームを開始する
    /// </summary>
    private void StartNewGame( int index )
    {
        SE.DecidedB();
        // The slot must be chosen before NewGame is called.
        model.SaveLoadEvent.SetSaveFileNumber( index );
        model.SaveLoadEvent.NewGame();
        RefreshActivitiesAtNewGame();
        LoadFirstDifficultyScene();
        // Disabling the buttons stops further input while the difficulty page is pushed.
        pageView.SetEnableAllButton( false );
        UpdateButtons();
    }

    private void OpenYesNoDialog()
    {
        var fileSelectKeyData = model.FileSelectKeyData;
        var mainModalContainer = ModalContainer.Find( model.MainModalContainerKey );
        mainModalContainer.Push( fileSelectKeyData.FileSelectDialogViewKey, true, modal =>
        {
            var yesNoDialogModel = new YesNoDialogModel
            {
                MessageEntryKey = fileSelectKeyData.FileDeleteMessageEntryKey,
                YesMessageEntryKey = fileSelectKeyData.FileDeleteButtonTextEntryKey,
                NoMessageEntryKey = fileSelectKeyData.FileCancelButtonTextEntryKey,
                OnYes = () => DeleteSavedata(),
                OnNo = () => { SE.CancelA(); },
                OnCloseComplete = () => { pageView.ScrollView.SelectButton( pageView.ScrollView.SelectButtonIndex.Value ); }
            };
            
            yesNoDialogModel.SetInputActionMapSwitcher( model.InputActionMapSwitcher );
            var yesNoDialogPresenter = modal.GetComponent<YesNoDialogPresenter>();
            yesNoDialogPresenter.SetModel( yesNoDialogModel );
        } );
    }
    
    /// <summary>
    /// セーブデータの削除
    /// </summary>
    private void DeleteSavedata()
    {
        SE.DecidedB();
  
        // 現在のファイル番号を記憶する
        var prevFileNumber = model.SaveLoadEvent.SaveFileNumber;
        // 削除を行うのでセーブデータ番号を変更する
        model.SaveLoadEvent.SetSaveFileNumber( model.DeleteFileIndex );

        // The subscription is made before Delete is called, so the event is observed even if it is
        // raised during that call.
        model.SaveLoadEvent.OnSavedataDeleted.TakeUntilDestroy( this )
             .Subscribe( _ =>
              {
                  // セーブデータを復元する(セーブデータの番号を戻す)
                  model.SaveLoadEvent.SetSaveFileNumber( prevFileNumber );
                  UpdateButtons();
                  UpdateDeleteButton();
                  
                  // 削除の際にキャンセルしたときに王冠アイコンのピックアップが
                  // 正しく行われるように再度表示更新を行う。
                  var isPlayedIconActive = prevFileNumber != model.DeleteFileIndex;
                  // Example: with previous slot 1 and deleted slot 2, slot 1 keeps its played
                  // icon; if the two were equal, the icon would be hidden.
                  pageView.FileButtons[prevFileNumber].SetActivePlayedIcon( isPlayedIconActive );
              } );
  
        model.SaveLoadEvent.Delete();
    }
    
    private void OnSavedataLoaded( GameLoadResult _ )
    {
        // Clearing the flag re-enables cancel input.
        model.IsLoadingSavedata = false;
        RefreshActivitiesAtLoadedData();
        LoadTitleScene();
        
        // Drops this subscription so a later load does not run this method twice.
        loadedDisposables?.Clear();
    }
    
    /// <summary>
    /// Passes SnowlandDefence as the activity for a fresh save.
    /// </summary>
    private void RefreshActivitiesAtNewGame()
    {
        // 新規データなのでreplaceをtrue
        // デバッグチェックで必要になるときはtrueから変える
        model.AchievementService.RefreshActivities( 0, ActivityID.SnowlandDefence,
                                                    ActivityID.None );
    }
    
    private void RefreshActivitiesAtLoadedData()
    {
        // クリア回数を見てSnowlandDefenceをするか判断する
        var lastWorld = model.StageListSettings.GetLastWorld();
        // The last stage of the last world defines full completion.
        var lastStage = model.StageListSettings.GetLastStage( lastWorld );

        if ( model.SaveDataHolder.GameSave.Progress.World == lastWorld &&
             model.SaveDataHolder.GameSave.Progress.Stage == lastStage )
        {
            // A save whose progress sits at the final stage gets no restored activity.
            model.AchievementService.RefreshActivities( 0, ActivityID.None, ActivityID.None);
            return;
        }

        // 進捗度ごとの実績を表示
        var restoreActID = (ActivityID)(model.SaveDataHolder.GameSave.Progress.World - 1);
        // Progress worlds are 1-based and the ActivityID cast is 0-based, so world 3 becomes
        // (ActivityID)2.
        model.AchievementService.RefreshActivities( 0, restoreActID, ActivityID.None);
    }
}
}
