/*
 * Read side of the option screen's state. It carries the open option type, the container keys and
 * key data used for navigation, and streams for cancel, leaving the main menu, returning to it and
 * submitting a button. It also hands out the input objects the menus work with: the player input,
 * the multiplayer event system, the UI input module, the action map switcher and the UI actions,
 * plus the current world, a scene loading flag, sound button data and exit dialog keys.
 */
using System;
using static Gardador.SBW.InputImposter.InputActions;
using UniRx;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

namespace Gardador.SBW
{
    public interface IOptionModel
    {
        OptionType OptionType { get; }
        
        string MainPageContainerKey { get; }
        string MainModalContainerKey { get; }
        
        IOptionKeyData OptionKeyData { get; }

        /// <summary>
        /// IOptionModelSetter declares a method with a matching name for each of these four
        /// streams.
        /// </summary>
        IObservable<Unit> OnCancel { get; }
        IObservable<Unit> OnExitMainMenu { get; }
        
        IObservable<Unit> OnPostWillPopEnterMainMenu { get; }
        /// <summary>
        /// Carries the submitted button type, so subscribers can branch on which menu entry was
        /// chosen.
        /// </summary>
        IObservable<OptionButtonType> OnSubmitMainMenu { get; }

        /// <summary>入力の登録(メインメニュー用)</summary>
        PlayerInput PlayerInput { get; }
        
        /// <summary>メニューのみシーンの入力</summary>
        MultiplayerEventSystem MultiplayerEventSystem { get; }
        
        /// <summary>インプットモジュール</summary>
        InputSystemUIInputModule UIInputModule { get; }
        
        /// <summary>現在のワールド</summary>
        int CurrentWorld { get; }
        
        /// <summary>シーン遷移中か</summary>
        bool IsLoadingScene { get; }
        
        /// <summary>Soundボタンのデータ</summary>
        ISoundOptionButtonsData SoundOptionButtonsData { get; }

        /// <summary>入力切り替え機</summary>
        InputActionMapSwitcher InputActionMapSwitcher { get; }
        
        /// <summary>UIのインプットアクション</summary>
        UIActions UIActions { get; }

        /// <summary>終了時のダイアログ</summary>
        IYesNoDialogUIKeyData YesNoDialogUIKeyData { get; }

        /// <summary>割り当て画面が表示されているか</summary>
        bool IsActiveControlPlayerPanel();
        
        /// <summary>ユーザー名</summary>
        string GetUserName();

        /// <summary>プレイヤーのユーザーインデックス</summary>
        int GetUserIndex();
    }
}
