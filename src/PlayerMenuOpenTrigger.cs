/*
 * Opens the option menu or the stage map when the player presses the matching button, and switches
 * input between gameplay and UI as those menus open and close. Start finds the main page
 * container, creates the input map switcher and subscribes to the button and menu streams. A press
 * passes only when EnablePushMenu allows it. An async method then requests pause and waits for it
 * to take effect and for any page transition to finish before asking the model to open the menu.
 * The menu models' enter events switch input to UI, and their close events revert it.
 */
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Triggers;
using Gardador.SBW.Sound;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>プレイヤーのメニュー開くトリガーを引くクラス</summary>
    public class PlayerMenuOpenTrigger : MonoBehaviour
    {
        /// <summary>ゲーム内モデル</summary>
        [Inject]
        private IInGameModel inGameModel = default;

        /// <summary>ゲーム内オプションモデル</summary>
        [Inject]
        private IInGameOptionModelSetter inGameOptionModel = default;

        /// <summary>ステージマップモデル</summary>
        [Inject]
        private IStageMapModel stageMapModel = default;

        /// <summary>ポーズイベント</summary>
        [Inject]
        private IPauseEventSetter pauseEvent = default;

        /// <summary>ゲーム状態</summary>
        [Inject]
        private IGameState gameState = default;

        /// <summary>プレイヤーの状態</summary>
        [Inject]
        private IPlayerCondition condition = default;

        /// <summary>ゲームプレイ中のプレイヤー操作</summary>
        [Inject]
        private IPlayerGamingInput gamingInput = default;

        /// <summary>現在のゲームエリア オブジェクトインターフェイス</summary>
        [Inject]
        private ICurrentAreaObject currentAreaObject = default;

        /// <summary>入力アクションマップの切り替え</summary>
        private InputActionMapSwitcher inputActionMapSwitcher = default;

        /// <summary>
        /// メイン画面のページコンテナ
        /// </summary>
        private PageContainer mainPageContainer = default;

        private void Start()
        {
            mainPageContainer = PageContainer.Find(inGameModel.MainPageContainerKey);

            // Any switcher left from before is disposed before it is replaced, and AddTo ties the
            // new one to this object's destruction.
            this.inputActionMapSwitcher?.Dispose();
            this.inputActionMapSwitcher = new InputActionMapSwitcher(gamingInput.Input);
            this.inputActionMapSwitcher.AddTo(this);

            // DistinctUntilChanged lets only changes of the button value through, so holding the
            // button opens the menu once, on the change to pressed.
            gamingInput.StartButton
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(value => value && EnablePushMenu())
                .Subscribe((_) =>
                {
                    var token = this.GetCancellationTokenOnDestroy();
                    OpenOption(token).Forget();
                });

            gamingInput.StageMap
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(value => value && EnablePushMenu())
                .Where((_) => !currentAreaObject.Current.IsBossArea)
                .Subscribe((_) =>
                {
                    var token = this.GetCancellationTokenOnDestroy();
                    OpenStageMap(token).Forget();
                });

            stageMapModel.OnPushEnterStageMapMenu.TakeUntilDestroy(this).Subscribe(_ =>
            {
                this.inputActionMapSwitcher.SwitchUI();
            });

            inGameOptionModel.OnPushEnterOptionMenu.TakeUntilDestroy(this).Subscribe(_ =>
            {
                this.inputActionMapSwitcher.SwitchUI();
            });

            stageMapModel.OnCloseStageMapMenu.TakeUntilDestroy(this)
                .Where(_ => this.inputActionMapSwitcher.InputActions.UI.enabled)
                .Subscribe(_ =>
                {
                    this.inputActionMapSwitcher.Revert(false);
                });

            inGameOptionModel.OnCloseOptionMenu.TakeUntilDestroy(this)
                .Where(_ => this.inputActionMapSwitcher.InputActions.UI.enabled)
                .Subscribe(_ =>
            {
                this.inputActionMapSwitcher.Revert(false);
            });
        }

        private void OnDestroy()
        {
            this.inputActionMapSwitcher?.Dispose();
            this.inputActionMapSwitcher = null;
        }

        private bool EnablePushMenu()
        {
            // Every condition must hold: no page transition, the game playing, the player alive,
            // no pause, no option menu open and no scene loading, no time-stop tutorial, menus
            // enabled by the model, and this object active.
            return
                !mainPageContainer.IsInTransition &&
                gameState.Current.Value == GameState.Playing &&
                !condition.IsDead &&
                !pauseEvent.IsPause &&
                !inGameOptionModel.IsOpened &&
                !inGameOptionModel.IsLoadingScene &&
                !inGameModel.TutorialModel.IsTimeStopTutorial() &&
                inGameModel.IsEnableMenuOpen &&
                gameObject.activeInHierarchy;
        }

        private async UniTask OpenStageMap(
            System.Threading.CancellationToken token)
        {
            SE.DecidedA();
            // Pause is requested first, and the method waits for IsPause to become true, checking
            // once per Update; the destroy token ends the wait if this object is destroyed.
            pauseEvent.PauseEnter();

            // ポーズ状態になるまで待機
            await UniTask.WaitWhile(() => !pauseEvent.IsPause,
                PlayerLoopTiming.Update, token);

            // If the state left Playing during the pause, the map is not opened.
            if (gameState.Current.Value != GameState.Playing)
            {
                return;
            }

            await UniTask.WaitWhile(() => mainPageContainer.IsInTransition,
                PlayerLoopTiming.Update, token);

            stageMapModel.OpenStageMapMenu(gamingInput.Input);
        }

        /// <summary>オプションページを開く</summary>
        private async UniTask OpenOption(System.Threading.CancellationToken token)
        {
            SE.DecidedA();
            pauseEvent.PauseEnter();

            // ポーズ状態になるまで待機
            await UniTask.WaitWhile(() => !pauseEvent.IsPause,
                PlayerLoopTiming.Update, token);

            if (gameState.Current.Value != GameState.Playing)
            {
                return;
            }

            await UniTask.WaitWhile(() => mainPageContainer.IsInTransition,
                PlayerLoopTiming.Update, token);

            // Checked again after the wait, because the in-game presenter pushes no option page
            // outside Playing and the menu would then stay marked open.
            if (gameState.Current.Value != GameState.Playing)
            {
                return;
            }

            // The input is handed to the option model before OpenMenu is called.
            inGameOptionModel.SetPlayerInput(gamingInput.Input);
            inGameOptionModel.OpenMenu();
        }
    }
}
