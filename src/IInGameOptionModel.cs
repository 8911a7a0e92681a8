using System;
using UniRx;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    /// <summary>
    /// インゲームのオプションメニューで使用するプロパティを所有するインターフェース
    /// </summary>
    public interface IInGameOptionModel
    {
        /// <summary>
        /// オプションメニュー表示時に発行するイベント
        /// </summary>
        IObservable<Unit> OnOpenOptionMenu { get; }

        /// <summary>
        /// オプションメニュー非表示時に発行するイベント
        /// </summary>
        IObservable<Unit> OnCloseOptionMenu { get; }

        /// <summary>
        /// オプションメニュー押下時に発行するイベント
        /// </summary>
        IObservable<Unit> OnPushEnterOptionMenu { get; }

        /// <summary>
        /// Input
        /// </summary>
        InputActionMapSwitcher InputActionMapSwitcher { get; }

        /// <summary>
        /// メニュー開閉状態
        /// 開いていればtrue
        /// </summary>
        bool IsOpened { get; }

        /// <summary>
        /// シーン遷移処理中か
        /// </summary>
        bool IsLoadingScene { get; }
    }
}
