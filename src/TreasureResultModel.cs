/*
 * Shared state between ResultPresenter and the treasure result page. The presenter sets the
 * treasure to show and an input switcher, then waits on OnExit. The page reads the container keys,
 * icon sprites, item repository and UI actions, and calls Exit when done. The model disposes a
 * switcher it built from PlayerInput when that switcher is replaced and in Dispose.
 */
using System;
using UnityEngine.InputSystem;
using UniRx;
using Zenject;
using static Gardador.SBW.InputImposter.InputActions;

namespace Gardador.SBW
{
    /// <summary>
    /// 宝箱演出のリザルトモデルクラス
    /// </summary>
    public class TreasureResultModel : ITreasureResultModelSetter, ITreasureResultModel, IDisposable
    {
        /// <summary>
        /// A plain Subject keeps no value, so a subscription made after Exit fires does not receive
        /// it.
        /// </summary>
        private readonly Subject<Unit> onExit = new Subject<Unit>();
        private IResultTreasureData showResultTreasureData;
        /// <summary>
        /// UIActions reads through this field, so a switcher must be set before the UI actions are
        /// used.
        /// </summary>
        private InputActionMapSwitcher inputActionMapSwitcher;

        [Inject]
        private IMainContainerKeyData mainContainerKeyData;
        [Inject]
        private IResultKeyData resultKeyData;
        [Inject]
        private IItemIconSpriteMasterData itemIconSpriteMasterData;
        [Inject]
        private IItemDataRepository itemDataRepository;

        /// <summary>
        /// 終了コール
        /// </summary>
        public IObservable<Unit> OnExit => onExit;

        /// <summary>
        /// メインページコンテナキー
        /// </summary>
        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;

        /// <summary>
        /// リザルト宝箱View キー
        /// </summary>
        public string TreasureResultViewKey => resultKeyData.TreasureResultViewKey;

        /// <summary>
        /// 表示するリザルト宝箱データ
        /// </summary>
        public IResultTreasureData ShowResultTreasureData => showResultTreasureData;

        /// <summary>
        /// アイテム画像
        /// </summary>
        public IItemIconSpriteMasterData ItemIconSpriteMasterData => itemIconSpriteMasterData;

        /// <summary>
        /// フィールドアイテムデータリポジトリ
        /// </summary>
        public IItemDataRepository ItemDataRepository => itemDataRepository;

        /// <summary>
        /// InputActionMapSwitcher
        /// </summary>
        public InputActionMapSwitcher InputActionMapSwitcher => inputActionMapSwitcher;

        /// <summary>
        /// 入力アクション
        /// </summary>
        public UIActions UIActions => inputActionMapSwitcher.InputActions.UI;

        /// <summary>
        /// 終了
        /// </summary>
        public void Exit()
        {
            // Each call emits one value, which ends the presenter's wait on the current treasure.
            onExit.OnNext(Unit.Default);
        }

        public void SetInputActionMapSwitcher(PlayerInput playerInput)
        {
            // The previous switcher is disposed before it is replaced.
            inputActionMapSwitcher?.Dispose();
            inputActionMapSwitcher = new InputActionMapSwitcher(playerInput);
        }

        public void SetInputActionMapSwitcher(InputActionMapSwitcher inputActionMapSwitcher)
        {
            // This overload stores the given switcher without disposing the previous one. The
            // stored switcher is later disposed by Dispose or by the PlayerInput overload.
            this.inputActionMapSwitcher = inputActionMapSwitcher;
        }

        public void SetShowResultTreasureData(IResultTreasureData resultTreasureData)
        {
            // ResultPresenter replaces this before pushing each treasure page.
            showResultTreasureData = resultTreasureData;
        }

        public void Dispose()
        {
            // This disposes whichever switcher is currently stored, if any.
            inputActionMapSwitcher?.Dispose();
        }
    }
}
