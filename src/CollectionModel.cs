/*
 * Holds the state shared by the collection screens: container keys, coin count, input action map
 * switching, whether category switching is allowed, and the show and hide contents events.
 * SetPlayerInput must run before PushDialog, OnUnlockEffect or UIActions, because they use the
 * switcher it creates. PushDialog opens the unlock dialog in the main modal container. Choosing
 * yes plays the treasure result page through OnUnlockEffect and then runs onYes and onComplete.
 * IsShowDialog reports whether that dialog or effect is still running, so input handlers can
 * ignore input meanwhile.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using UniRx;
using Zenject;
using Gardador.SBW.Sound;
using System;
using System.Runtime.CompilerServices;

namespace Gardador.SBW
{
    public class CollectionModel : ICollectionModelSetter, ICollectionModel, IDisposable
    {
        [Inject]
        private ICollectionKeyData keyData = default;
        [Inject]
        private IMainContainerKeyData mainContainerKeyData = default;
        [Inject]
        private ICollectionCategoryButtonsData collectionCategoryButtonsData = default;
        [Inject]
        private IMovieCollectionModelSetter movieCollectionModel = default;
        [Inject]
        private ISoundEffectCollectionModelSetter soundEffectCollectionModelSetter = default;
        [Inject]
        private ISushiCoinHolder sushiCoinHolder = default;
        [Inject]
        private IYesNoDialogUIKeyData dialogUIKeyData = default;
        [Inject]
        private ITreasureResultModelSetter treasureResultModel = default;
        [Inject]
        private ISaveLoadEventSetter saveLoadEvent = default;
        [Inject]
        private IPlayerInputAssigner inputAssigner = default;

        /// <summary>
        /// Entry key of the unlock dialog message, handed to UnlockDialogModel.
        /// </summary>
        private static readonly string DialogMessageEntryKey = "Collection_Dialog_Unlock";

        /// <summary>
        /// プレイヤーによって購入可能か
        /// </summary>
        public bool IsPlayerPurchasable { get; private set; } = false;
        /// <summary>
        /// メインページコンテナキー
        /// </summary>
        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        /// <summary>
        /// メインモーダルコンテナキー
        /// </summary>
        public string MainModalContainerKey => mainContainerKeyData.MainModalContainerKey;
        /// <summary>
        /// コレクション選択メニュー ページコンテナキー
        /// </summary>
        public string CollectionSelectMenuContainerKey => keyData.CollectionSelectMenuPageContainerKey;
        /// <summary>
        /// コレクションカテゴリボタンデータ
        /// </summary>
        public ICollectionCategoryButtonsData CollectionCategoryButtonsData => collectionCategoryButtonsData;
        /// <summary>
        /// スシコインの数
        /// </summary>
        public IReadOnlyReactiveProperty<int> SushiCoinCount => sushiCoinHolder.Count;
        /// <summary>
        /// UIActions
        /// </summary>
        public InputImposter.InputActions.UIActions UIActions => inputActionMapSwitcher.InputActions.UI;

        /// <summary>
        /// カテゴリの切り替えが可能か
        /// </summary>
        public bool IsInputChangeCategory { get; private set; } = true;

        /// <summary>
        /// Set by PushDialog and cleared when the dialog sequence completes; IsShowDialog reads it.
        /// </summary>
        private ModalContainer modalContainer = null;

        /// <summary>
        /// Emitted by NotifyShowContents and NotifyHideContents; the select menu presenter uses
        /// them to toggle its contents and category input.
        /// </summary>
        private Subject<Unit> onShowContents = new Subject<Unit>();
        private Subject<Unit> onHideContents = new Subject<Unit>();

        public IObservable<Unit> OnShowContents => onShowContents;
        public IObservable<Unit> OnHideContents => onHideContents;

        /// <summary>
        /// 入力アクションマップを切り替えるクラス
        /// </summary>
        private InputActionMapSwitcher inputActionMapSwitcher;

        /// <summary>
        /// コレクションカテゴリタイプから対象のキーを取得する
        /// </summary>
        /// <param name="type">コレクションカテゴリタイプ</param>
        public string FindKey(CollectionCategoryType type)
        {
            return keyData.Find(type);
        }

        /// <summary>
        /// プレイヤーの入力を設定する
        /// </summary>
        /// <param name="playerInput"></param>
        public void SetPlayerInput(PlayerInput playerInput)
        {
            // Stores the index that GetUser reads, then forwards the input to the movie and sound
            // effect models.
            playerIndex = playerInput.playerIndex;
            movieCollectionModel.SetPlayerInput(playerInput);
            soundEffectCollectionModelSetter.SetPlayerInput(playerInput);

            // Any earlier switcher is disposed before a new one is built, so repeated calls leave
            // one switcher bound to the current PlayerInput.
            if (inputActionMapSwitcher != null)
            {
                inputActionMapSwitcher.Dispose();
                inputActionMapSwitcher = null;
            }
            inputActionMapSwitcher = new InputActionMapSwitcher(playerInput);
        }

        /// <summary>
        /// プレイヤーによって購入可能かを設定する
        /// </summary>
        /// <param name="isPurchasable"></param>
        public void SetIsPlayerPurchasable(bool isPurchasable)
        {
            IsPlayerPurchasable = isPurchasable;
        }

        /// <summary>
        /// カテゴリを切り替えるか
        /// </summary>
        /// <param name="isInput"></param>
        public void SetInputChangeCategory(bool isInput)
        {
            IsInputChangeCategory = isInput;
        }

        /// <summary>
        /// 中身を表示したことを通知する
        /// </summary>
        public void NotifyShowContents()
        {
            onShowContents.OnNext(Unit.Default);
        }

        /// <summary>
        /// 中身を非表示にしたことを通知する
        /// </summary>
        public void NotifyHideContents()
        {
            onHideContents.OnNext(Unit.Default);
        }

        public void Save()
        {
            saveLoadEvent.Save(false);
        }

        /// <summary>
        /// 解除ダイアログのプッシュ
        /// </summary>
        /// <param name="content">解除するコンテンツ</param>
        /// <param name="onYes">YESが押された場合のイベント</param>
        /// <param name="onComplete">ダイアログシーケンス終了時に呼ばれるイベント</param>
        public void PushDialog(CollectionListItemContent content, Action onYes, Action onComplete)
        {
            var modalContainerKey = mainContainerKeyData.MainModalContainerKey;
            // The container is looked up on every push and kept so IsShowDialog can inspect its
            // modals and transition state.
            modalContainer = ModalContainer.Find(modalContainerKey);

            // Switches to the UI action map before the dialog appears, then plays the decide
            // sound.
            inputActionMapSwitcher.SwitchUI();
            SE.DecidedB();

            // Shared completion path for both the no answer and the end of the unlock effect;
            // clearing modalContainer lets IsShowDialog return false once unlockEffectPlaying is
            // also false.
            void OnDialogComplete()
            {
                modalContainer = null;
                onComplete?.Invoke();
            }

            // The dialog model is built in the load callback, so the presenter receives message,
            // price and switcher once the modal instance exists; yes starts the unlock effect
            // instead of completing directly.
            modalContainer.Push(dialogUIKeyData.UnlockDialogViewKey, true,
                (modal) =>
                {
                    var model = new UnlockDialogModel
                    {
                        MessageEntryKey = DialogMessageEntryKey,
                        ModalContainerKey = modalContainerKey,
                        OnYes = () => OnUnlockEffect(content, onYes, OnDialogComplete),
                        OnNo = OnDialogComplete
                    };
                    model.SetPrice(content.Price);
                    model.SetInputActionMapSwitcher(inputActionMapSwitcher);
                    modal.GetComponent<UnlockDialogPresenter>().SetModel(model);
                },
                true);
        }

        /// <summary>
        /// True from the start of OnUnlockEffect to its end, covering the time after the dialog
        /// closes and before the result page is popped.
        /// </summary>
        private bool unlockEffectPlaying = false;

        /// <summary>
        /// 解除演出を行う
        /// </summary>
        /// <param name="content">解除するコンテンツ</param>
        /// <param name="onYes">YESが押された場合のイベント</param>
        /// <param name="onComplete">終了時に呼ばれるイベント</param>
        private async void OnUnlockEffect(
            CollectionListItemContent content,
            Action onYes,
            Action onComplete)
        {
            // The caller gets no task to await, so progress is visible only through this flag.
            unlockEffectPlaying = true;

            var mainPageContainer = PageContainer.Find(MainPageContainerKey);
            // ResultTreasureに渡すデータを更新
            var data = new ResultTreasureData(content.ItemData);
            treasureResultModel.SetInputActionMapSwitcher(inputActionMapSwitcher);
            treasureResultModel.SetShowResultTreasureData(data);
            // Pushes the treasure result page onto the main page container, after handing the
            // result model the switcher and the item data.
            await mainPageContainer.Push(treasureResultModel.TreasureResultViewKey, true, true, default, true);

            // ToUniTask(true) completes on the first value OnExit emits, so the sequence waits
            // until the result page signals exit.
            await treasureResultModel.OnExit.ToUniTask(true);

            // onYes runs only after that exit, then the page is popped, then the completion
            // callback runs; the flag is cleared last so IsShowDialog stays true throughout.
            onYes?.Invoke();
            await mainPageContainer.Pop(true);
            onComplete?.Invoke();
            unlockEffectPlaying = false;
        }

        /// <summary>
        /// ダイアログを表示しているか
        /// </summary>
        public bool IsShowDialog()
        {
            // Example: during the result page this returns true; after a no answer modalContainer
            // is null and the result is false; while the dialog is open or animating, the
            // container check returns true.
            if (unlockEffectPlaying)
            {
                return true;
            }
            if (modalContainer == null)
            {
                return false;
            }
            return modalContainer.IsInTransition || modalContainer.Modals.Count != 0;
        }

        /// <summary>
        /// ユーザ情報を取得する
        /// </summary>
        /// <returns>プレイヤー数, 名前</returns>
        public (int, string) GetUser()
        {
            // Uses the index stored by SetPlayerInput, which stays at the int default of 0 until
            // that call.
            int playerIndex = this.playerIndex;

            string playerName = userNameGetter.GetUserNameText(playerIndex);

            return (playerIndex, playerName);
        }

        public bool IsActiveControlPlayerPanel()
        {
            // The player panel is used only when more than one player is assigned.
            return inputAssigner.GetAssingedCount() > 1;
        }

        UserNameGetter userNameGetter = new UserNameGetter();

        private int playerIndex;

        /// <summary>
        /// Disposes the current switcher if one exists.
        /// </summary>
        public void Dispose()
        {
            inputActionMapSwitcher?.Dispose();
        }
    }
}
