using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="GameOverModel"/> で使用するプロパティを所有するインターフェース
    /// </summary>
    public interface IGameOverModel
    {
        /// <summary>
        /// 画面遷移に使用している PageContainer に登録する key
        /// </summary>
        string MainPageContainerKey { get; }

        /// <summary>
        /// GameOver関係で使用するKeyデータ
        /// </summary>
        IGameOverKeyData GameOverKeyData { get; }

        /// <summary>
        /// 表示するGameOverButtonTypeのリスト
        /// </summary>
        IReadOnlyList<GameOverButtonType> ShowGameOverButtonTypeList { get; }

        /// <summary>
        /// いまのワールド
        /// </summary>
        int CurrentWorld { get; }

        /// <summary>
        /// Input
        /// </summary>
        InputActionMapSwitcher InputActionMapSwitcher { get; }

        /// <summary>
        /// 寿司コイン
        /// </summary>
        ISushiCoinHolder SushiCoinHolder { get; }

        #region Events

        /// <summary>
        /// コンティニューが押されたときのイベント
        /// </summary>
        IObservable<Unit> OnContinuePressed { get; }

        /// <summary>
        /// コンティニューボタンを押してコンティニューが成功した時のイベント
        /// </summary>
        IObservable<Unit> OnContinued { get; }

        /// <summary>
        /// リトライボタンを押された時のイベント
        /// </summary>
        IObservable<Unit> OnRetryPressed { get; }

        #endregion

        /// <summary>
        /// コンティニューに必要な寿司コインの数
        /// </summary>
        int GetRequiredContinueCoinAmount();

        /// <summary>
        /// コンティニューできるかどうか
        /// </summary>
        bool CanContinue();

        /// <summary>
        /// リスタートできるかどうか
        /// </summary>
        bool IsRetryStage();
    }
}
