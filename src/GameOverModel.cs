/*
 * Holds the game-over state and actions used by the menu and page presenters. It chooses between
 * two injected button sets depending on whether the current area is a retry stage. It computes the
 * continue cost from difficulty and world and checks it against the coin count. It spends coins,
 * saves and raises events when a continue is carried out. On a retry stage continuing is free and
 * always allowed. Presenters react to the three subjects: pressed events come from the menu, and
 * onContinued is raised by Continue.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class GameOverModel : IGameOverModelSetter, IGameOverModel, IDisposable
    {
        [Inject] private IMainContainerKeyData mainContainerKeyData;
        [Inject] private IGameOverKeyData gameOverKeyData;
        /// <summary>
        /// Two button sets share one interface and are told apart by injection ID;
        /// GameOverButtonsData picks one.
        /// </summary>
        [Inject(Id = "Continue")] private IGameOverButtonsData gameOverButtonsData;
        [Inject(Id = "Retry")] private IGameOverButtonsData gameOverRetryButtonsData;
        [Inject] private IStageSelectMapModelSetter stageSelectMapModel;
        [Inject] private IStageContinueEventTrigger continueEventTrigger;
        [Inject] private ISelectedStageModel selectedStageModel;
        [Inject] private IPlayerInputAssigner playerInputAssigner;
        [Inject] private ISushiCoinSetter sushiCoinHolder;
        [Inject] private IContinueCoinAmountSettings continueCoinAmountSettings;
        [Inject] private ISaveLoadEventSetter saveLoadEvent;
        [Inject] private ISystemOptionSettings systemOptionSettings;
        [Inject] private ICurrentArea currentArea;

        private readonly Subject<Unit> onContinuePressed = new Subject<Unit>();
        private readonly Subject<Unit> onContinued = new Subject<Unit>();
        private readonly Subject<Unit> onRetryPressed = new Subject<Unit>();


        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        public IGameOverKeyData GameOverKeyData => gameOverKeyData;
        public IReadOnlyList<GameOverButtonType> ShowGameOverButtonTypeList => GameOverButtonsData().ShowGameOverButtonTypeList;

        public int CurrentWorld => selectedStageModel.World;

        private InputActionMapSwitcher inputActionMapSwitcher;

        /// <summary>
        /// Created on first access from the first assigned player input. It is disposed only if it
        /// was created.
        /// </summary>
        public InputActionMapSwitcher InputActionMapSwitcher => inputActionMapSwitcher ??
                                                                (inputActionMapSwitcher = new InputActionMapSwitcher(playerInputAssigner.GetFirstAssignedInput().Input));

        public ISushiCoinHolder SushiCoinHolder => sushiCoinHolder;

        public IObservable<Unit> OnContinued => onContinued;
        public IObservable<Unit> OnContinuePressed => onContinuePressed;
        public IObservable<Unit> OnRetryPressed => onRetryPressed;


        /// <summary>
        /// The retry set is used only when IsRetryStage is true; otherwise the continue set is
        /// used.
        /// </summary>
        public IGameOverButtonsData GameOverButtonsData()
        {
            if (IsRetryStage()) return gameOverRetryButtonsData;
            return gameOverButtonsData;
        }

        public string FindButtonLabelTextKey(GameOverButtonType type)
        {
            return GameOverButtonsData().FindLabelTextKey(type);
        }

        /// <summary>
        /// Compares the required amount with the coin count. Example: a cost of 3 with 3 coins
        /// returns true, and with 2 coins returns false.
        /// </summary>
        public bool CanContinue()
        {
            if (IsRetryStage()) return true;
            var required = GetRequiredContinueCoinAmount();
            return required <= sushiCoinHolder.Count.Value;
        }

        public void NotifyContinuePressed()
        {
            onContinuePressed.OnNext(Unit.Default);
        }

        public void NotifyRetryPressed()
        {
            onRetryPressed.OnNext(Unit.Default);
        }

        /// <summary>
        /// The order matters: coins are spent and the continue event fired, then the state is
        /// saved, and only then is onContinued raised.
        /// </summary>
        public void Continue()
        {
            sushiCoinHolder.Consume(GetRequiredContinueCoinAmount());
            continueEventTrigger.Notify();
            // セーブしておかないとステージに入りなおしたとき/タイトルに戻ったときに消費分を復元されてしまう
            saveLoadEvent.Save();
            onContinued.OnNext(Unit.Default);
        }

        public void Retry()
        {
            continueEventTrigger.Notify();
        }

        /// <summary>
        /// Zero on a retry stage; otherwise the cost is looked up from the current difficulty and
        /// world number.
        /// </summary>
        public int GetRequiredContinueCoinAmount()
        {
            if (IsRetryStage()) return 0;
            var difficulty = systemOptionSettings.Difficulty.Value;
            return continueCoinAmountSettings.GetRequiredCoinAmount(difficulty, CurrentWorld);
        }

        public void LoadStageSelectMapScene(int worldNumber)
        {
            // The scene load runs without being awaited, so this returns at once.
            stageSelectMapModel.LoadStageSelectMapSceneAsync(worldNumber).Forget();
        }

        public void Dispose()
        {
            inputActionMapSwitcher?.Dispose();
        }

        public bool IsRetryStage()
        {
            // Returns false without an area, and true only when the area reports Stage 7 and Area
            // 1.
            if (currentArea == null) return false;
            return currentArea.Stage == 7 && currentArea.Area == 1;
        }
    }
}
