/*
 * Holds the world map menu's state and commands. It tracks whether the menu is open and for which
 * player, announces open, close and enter presses through UniRx subjects, and exposes injected
 * services and data to the rest of the menu. Loading a world's stage-select map fades the screen
 * out, shows the loading screen, swaps the additive scenes and reports progress through IsLoading.
 * SetInputActionMapSwitcher must be called before InputActionMapSwitcher or UIActions are used.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine.SceneManagement;
using Zenject;

namespace Gardador.SBW
{
    public class WorldMapMenuModel : IWorldMapMenuModelSetter, IWorldMapMenuModel
    {
        private readonly UserNameGetter userNameGetter = new UserNameGetter();
        private readonly Subject<Unit> onOpenWorldMapMenu = new Subject<Unit>();
        private readonly Subject<Unit> onCloseWorldMapMenu = new Subject<Unit>();
        private readonly Subject<Unit> onPushEnterWorldMapMenu = new Subject<Unit>();

        [Inject]
        private IGameFlowService gameFlowService;
        [Inject]
        private IScreenService screenService;
        [Inject]
        private IMainContainerKeyData mainContainerKeyData;
        [Inject]
        private IWorldMasterData worldMasterData;
        [Inject]
        private IGameProgressHolder gameProgressHolder;
        [Inject]
        private ISelectedStageModelSetter selectedStageModel;
        [Inject]
        private IItemPlacementResolver itemPlacementResolver;
        [Inject]
        private IHiddenTomConditionRepository hiddenTomConditionRepository;
        [Inject]
        private IPlayerInputAssigner inputAssigner;

        private InputActionMapSwitcher inputActionMapSwitcher;

        private bool isOpened;
        private int playerIndex;

        public IObservable<Unit> OnOpenWorldMapMenu => onOpenWorldMapMenu;
        public IObservable<Unit> OnCloseWorldMapMenu => onCloseWorldMapMenu;
        public IObservable<Unit> OnPushEnterWorldMapMenu => onPushEnterWorldMapMenu;
        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        public IWorldMasterData WorldMasterData => worldMasterData;
        public IItemPlacementResolver ItemPlacementResolver => itemPlacementResolver;
        public IHiddenTomConditionRepository HiddenTomConditionRepository => hiddenTomConditionRepository;
        public InputActionMapSwitcher InputActionMapSwitcher => inputActionMapSwitcher;
        public InputImposter.InputActions.UIActions UIActions => inputActionMapSwitcher.InputActions.UI;
        public int CurrentWorld => selectedStageModel.World;
        public int ClearWorld => gameProgressHolder.Progress.World;
        public bool IsOpened => isOpened;
        public bool IsLoading { get; private set; }

        public void OpenWorldMapMenu(int playerIndex)
        {
            // Repeated opens are ignored, so subscribers get one notification per open and the
            // first caller's playerIndex is kept.
            if (isOpened)
            {
                return;
            }

            isOpened = true;
            this.playerIndex = playerIndex;
            onOpenWorldMapMenu.OnNext(Unit.Default);
        }

        public void CloseWorldMapMenu()
        {
            // Mirrors the open guard: closing a menu that is already closed emits nothing.
            if (!isOpened)
            {
                return;
            }

            isOpened = false;
            onCloseWorldMapMenu.OnNext(Unit.Default);
        }

        public void PushEnterWorldMapMenu()
        {
            // Unlike open and close, this has no state check and emits on every call.
            onPushEnterWorldMapMenu.OnNext(Unit.Default);
        }

        public void SetInputActionMapSwitcher(InputActionMapSwitcher inputActionMapSwitcher)
        {
            this.inputActionMapSwitcher = inputActionMapSwitcher;
        }

        public bool IsSelectedStageSelectMap(int worldId)
        {
            // A world counts as having a stage-select map when the key lookup returns anything
            // other than an empty string.
            return worldMasterData.FindStageSelectMapKey(worldId) != string.Empty;
        }

        public async UniTask<bool> LoadStageSelectSceneAsync(int worldId, CancellationToken cancellationToken = default)
        {
            // Returns false before changing any state when the world has no stage-select map.
            if (!IsSelectedStageSelectMap(worldId))
            {
                return false;
            }

            var key = worldMasterData.FindStageSelectMapKey(worldId);
            // World ids start at zero and world numbers at one: worldId 0 selects world 1, stage
            // 1, and the loading screen shows world 1.
            var worldNumber = worldId + 1;
            selectedStageModel.SelectedStage(worldNumber, 1);
            IsLoading = true;
            await screenService.Fade.FadeOutAsync(cancellationToken);
            screenService.Loading.ScreenSetter.SetWorld(worldNumber);
            screenService.Loading.Show();
            LoadingFaster.Enable();
            // Existing additive scenes are unloaded before the stage-select scene is loaded
            // additively. LoadingFaster is enabled only around these two steps.
            await gameFlowService.UnloadAddtiveScenesAsync();
            await gameFlowService.LoadSceneAsync<IGameFlowScene>(key, LoadSceneMode.Additive);
            LoadingFaster.Disable();
            IsLoading = false;
            selectedStageModel.ShowStageSelectMapUI(false);
            return true;
        }

        public (int playerIndex, string playerName) GetUser()
        {
            return (playerIndex, userNameGetter.GetUserNameText(playerIndex));
        }

        public bool IsActiveControlPlayerPanel()
        {
            // True when two or more players have been assigned.
            return inputAssigner.GetAssingedCount() > 1;
        }
    }
}
