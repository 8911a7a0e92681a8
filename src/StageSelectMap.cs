/*
 * Sets up the stage select map scene, toggles it on and off, and regenerates players when the
 * input assignment changes. Setup runs on OnShowStageSelectMapUI: it unloads Title, pushes the map
 * view, spawns players and positions them over two frames. Each input change only raises a request
 * flag. TryGeneratePlayers, called on that event and every frame, starts RegeneratePlayers once
 * the map is Playing and no setup or regeneration is running, so a blocked request is retried
 * later. After setup, Update lets unregistered gamepads (south button) or keyboards (Z key) join.
 * Placement lines players up along x and snaps each one to the NavMesh.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Pool;
using UnityEngine.SceneManagement;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// StageSelectのマップ処理（吹き出し、プレイヤー以外のGo）のみに適用。
    /// StageSelectMapに存在するオブジェクトがある場合
    /// クラスの挙動によってはそこにオブジェクトにコンポーネントさしてもいいかも
    /// </summary>
    public class StageSelectMap : MonoBehaviour
    {
        /// <summary>
        /// This scene is unloaded by ShowStageSelectMapUI before the map view is pushed.
        /// </summary>
        private static readonly string TitleSceneName = "Title";

        /// <summary>
        /// The spawn point for the first setup, and the fallback position when no stage is
        /// selected.
        /// </summary>
        [SerializeField] private Transform playerFirstPosition;
        [SerializeField] private Transform stageSelectPanelsRoot;
        /// <summary>
        /// Activated during ShowStageSelectMapUI.
        /// </summary>
        [SerializeField] private GameObject[] stageSelectMapObjects;

        [Inject] private IGameFlowService gameFlowService;
        [Inject] private IPlayerInputAssigner inputAssigner;
        [Inject] private IStageSelectMapPlayerGenerator stageSelectMapPlayerGenerator;
        [Inject] private IStageSelectMapPlayerList stageSelectMapPlayerList;
        [Inject] private ISelectedStageModelSetter selectedStageModel;
        [Inject] private IStageSelectMapStateSetter stageSelectMapState;
        [Inject] private IStageSelectMapOptionModel stageSelectMapOptionModel;
        [Inject] private IOptionModelSetter optionModelSetter;
        [Inject] private IMainContainerKeyData mainContainerKeyData;
        [Inject] private IStageSelectKeyData stageSelectKeyData;

        /// <summary>
        /// Filled on first use by GetStageSelectPanels and cached after that.
        /// </summary>
        private List<StageSelectPanel> stageSelectPanels;
        /// <summary>
        /// Set by the assigner event and consumed by TryGeneratePlayers, so several events before a
        /// run collapse into a single regeneration.
        /// </summary>
        private bool generatePlayersRequest;
        /// <summary>
        /// True while ShowStageSelectMapUI or RegeneratePlayers runs, so the two never overlap and
        /// neither runs twice at once.
        /// </summary>
        private bool generatePlayersTaskPending;

        /// <summary>
        /// Stays false until the first setup completes, so Update ignores join presses before
        /// players exist.
        /// </summary>
        private bool allowPlayersToJoin;


        private void Start()
        {
            selectedStageModel.OnShowStageSelectMapUI
                .TakeUntilDestroy(this)
                .Subscribe(_ => ShowStageSelectMapUI().Forget());

            selectedStageModel.OnChangeActiveGameObjects
                .TakeUntilDestroy(this)
                .Subscribe(isActive =>
                {
                    // Not awaited, so the active scene switch below happens before the task's
                    // frame yield.
                    SetDelayActiveObjectsAsync(isActive).Forget();

                    if (isActive)
                    {
                        SceneManager.SetActiveScene(gameObject.scene);
                    }
                });

            inputAssigner.OnUpdated
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    generatePlayersRequest = true;
                    TryGeneratePlayers();
                });

            // Polled every frame, so a request blocked by state or by a pending task starts as
            // soon as both allow it.
            this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    TryGeneratePlayers();
                });
        }

        private void TryGeneratePlayers()
        {
            // If any check fails the request flag stays set, so the regeneration is only
            // postponed, never dropped.
            if (stageSelectMapState.Current.Value != StageSelectMapState.Playing)
            {
                return;
            }

            if (!generatePlayersRequest)
            {
                return;
            }

            if (generatePlayersTaskPending)
            {
                return;
            }

            // Cleared before the task starts, so an input change during regeneration sets it again
            // and causes one more pass afterwards.
            generatePlayersRequest = false;
            RegeneratePlayers().Forget();
        }

        private async UniTask SetDelayActiveObjectsAsync(bool isActive)
        {
            // NOTE:
            // SequencerがDelayの影響を受けないためにワンクッション置く
            selectedStageModel.IsChangeActiveGameObjects = true;

            // Only the first root object carrying a StageSelectMapSequencer is toggled.
            foreach (var rootGameObject in gameObject.scene.GetRootGameObjects())
            {
                if (rootGameObject.TryGetComponent(out StageSelectMapSequencer sequencer))
                {
                    sequencer.gameObject.SetActive(isActive);
                    break;
                }
            }

            // NOTE:1フレーム待たないとPlayerControllerとかのReferenceがNullになるらしい
            await UniTask.Yield();
            // NOTE:chainされている都合でPlayerListを操作する前に1Frame待つ
            selectedStageModel.SetActiveMapObjects(isActive);

            // Players are shown with Show(false) when activating and hidden otherwise.
            foreach (var player in stageSelectMapPlayerList.Players)
            {
                if (isActive)
                {
                    player.Show(false);
                }
                else
                {
                    player.Hide();
                }
            }

            // The flag stays true across the frame yield above and is cleared only after the
            // players are toggled.
            selectedStageModel.IsChangeActiveGameObjects = false;
        }

        private async UniTask ShowStageSelectMapUI()
        {
            // The pending flag covers the whole setup, so no regeneration can start while players
            // are first spawned and placed.
            generatePlayersTaskPending = true;

            // NOTE:Titleの状態でStageSelectPanelに触れてしまうと処理の都合上エラーが発生するため
            // 1フレームListの初期化後どうしてもStageSelectMapにアクセスしなければいけない他のクラスを作るまでの処置
            await gameFlowService.UnloadSceneAsync(TitleSceneName);
            PageContainer.Find(mainContainerKeyData.MainPageContainerKey).Push(stageSelectKeyData.StageSelectMapViewKey, true);

            foreach (var stageSelectMapObject in stageSelectMapObjects)
            {
                stageSelectMapObject.SetActive(true);
            }

            // All players first appear at playerFirstPosition.
            stageSelectMapPlayerGenerator.GenerateAllPlayers(playerFirstPosition.position);

            await UniTask.DelayFrame(1);

            // One frame after spawning, players are hidden and made non-kinematic, then moved.
            // After another frame they are made kinematic again, and the state setter is told that
            // setup has ended and the players have been updated.
            HidePlayers();
            SetPlayersKinematic(false);
            SetAllPlayerPosition();

            await UniTask.DelayFrame(1);

            SetPlayersKinematic(true);
            stageSelectMapState.ExitSetupStageSelectMap();
            stageSelectMapState.PostUpdatePlayers();

            generatePlayersTaskPending = false;

            // Joining opens only after the first setup, so Update does not register devices while
            // the map is still loading.
            allowPlayersToJoin = true;
        }

        private async UniTask RegeneratePlayers()
        {
            generatePlayersTaskPending = true;

            // Option input and every player's input are disabled while players are rebuilt, and
            // the player inputs are reactivated at the end.
            optionModelSetter.DisableInput();

            foreach (var player in stageSelectMapPlayerList.Players)
            {
                player.PlayerInput.DeactivateInput();
            }

            // NOTE:
            // OptionMenuが開かれている場合に新規プレイヤーが参加すると
            // MenuStateが一番上に置かれるため
            // MenuViewが閉じられず操作できず固まってしまう制約
            // この制約は多分そのままになると思われるので
            // プレイヤーが新規参加した際にMenuView(=MenuState)を
            // 閉じる処理を入れることにした
            // そもそも、一つ前のメニューに戻る仕様なら
            // この処理は必要ないのだが採用することにした

            if (stageSelectMapOptionModel.IsOpened)
            {
                optionModelSetter.ExitMainMenu();
                await UniTask.WaitUntil(() => stageSelectMapOptionModel.IsOpened == false);
            }

            // New players spawn at the first existing player's position, or at the stage 1 panel
            // when no player exists.
            var firstPlayer = stageSelectMapPlayerList.Players.FirstOrDefault();
            var generatePosition = firstPlayer == null ? GetFirstStagePanelPosition() : firstPlayer.Transform.position;

            stageSelectMapPlayerGenerator.GenerateAllPlayers(generatePosition);

            // In Standby the players are hidden and lined up at the selected position. In other
            // states they stay where they were generated.
            var isStandby = stageSelectMapState.Current.Value == StageSelectMapState.Standby;

            if (isStandby)
            {
                HidePlayers();
            }

            await UniTask.DelayFrame(1);

            SetPlayersKinematic(false);

            if (isStandby)
            {
                SetAllPlayerPosition();
            }

            await UniTask.DelayFrame(1);

            SetPlayersKinematic(true);

            stageSelectMapState.PostUpdatePlayers();

            foreach (var player in stageSelectMapPlayerList.Players)
            {
                player.PlayerInput.ActivateInput();
            }

            generatePlayersTaskPending = false;
        }

        /// <summary>
        /// Uses the selected stage's panel when Stage is positive, and playerFirstPosition
        /// otherwise.
        /// </summary>
        private void SetAllPlayerPosition()
        {
            if (selectedStageModel.Stage > 0)
            {
                SetAllPlayerPosition(selectedStageModel.Stage);
                return;
            }

            SetAllPlayerPosition(playerFirstPosition.position);
        }

        private void SetAllPlayerPosition(int stage)
        {
            // A panel whose Stage equals the argument must exist under stageSelectPanelsRoot,
            // because the result of Find is used without a check.
            var stageSelectPanel = GetStageSelectPanels().Find(x => x.Stage == stage);
            SetAllPlayerPosition(stageSelectPanel.transform.position);
        }

        private void SetAllPlayerPosition(Vector3 position)
        {
            var firstPlayer = stageSelectMapPlayerList.Players.FirstOrDefault();

            // With no players there is nothing to place.
            if (firstPlayer == null)
            {
                return;
            }

            SetPlayersKinematic(false);

            var navMeshHit = new UnityEngine.AI.NavMeshHit();

            position.x -= firstPlayer.Radius * 2.0f * (stageSelectMapPlayerList.Players.Count / 2.0f);

            for (int i = 0; i < stageSelectMapPlayerList.Players.Count; i++)
            {
                var player = stageSelectMapPlayerList.Players[i];
                var generatePosition = position;
                generatePosition.x += (i + player.Radius);
                SetPlayerPosition(player, generatePosition, navMeshHit);
            }

            SetPlayersKinematic(true);
        }

        private void SetPlayerPosition(IStageSelectMapPlayerSetter player, Vector3 position, UnityEngine.AI.NavMeshHit navMeshHit = default)
        {
            // Snaps the requested point to the nearest NavMesh point within 1.0 units, searching
            // all areas.
            UnityEngine.AI.NavMesh.SamplePosition(position, out navMeshHit, 1.0f, UnityEngine.AI.NavMesh.AllAreas);
            player.SetPosition(navMeshHit.position);
        }

        private void HidePlayers()
        {
            foreach (var player in stageSelectMapPlayerList.Players)
            {
                player.Hide();
            }
        }

        private void SetPlayersKinematic(bool isKinematic)
        {
            foreach (var player in stageSelectMapPlayerList.Players)
            {
                player.SetKinematic(isKinematic);
            }
        }

        private Vector3 GetFirstStagePanelPosition()
        {
            var stageSelectPanel = GetStageSelectPanels().Find(x => x.Stage == 1);
            return stageSelectPanel.transform.position;
        }

        /// <summary>
        /// The list is built on the first call only, so panels added under the root later are not
        /// picked up.
        /// </summary>
        public List<StageSelectPanel> GetStageSelectPanels()
        {
            if (stageSelectPanels == null)
            {
                stageSelectPanels = stageSelectPanelsRoot.GetComponentsInChildren<StageSelectPanel>().ToList();
            }
            return stageSelectPanels;
        }

        private void Update()
        {
            if (!allowPlayersToJoin)
            {
                return;
            }

            // Devices are collected first and registered in a second loop, so enumerating the
            // unregistered devices finishes before any device is registered. The pooled list is
            // returned when the using block ends.
            using (ListPool<InputDevice>.Get(out var newDevices))
            {
                foreach (var device in inputAssigner.GetUnregisteredDevices())
                {
                    if (device is Gamepad gamepad && gamepad.buttonSouth.wasPressedThisFrame)
                    {
                        newDevices.Add(device);
                    }

                    if (device is Keyboard keyboard && keyboard.zKey.wasPressedThisFrame)
                    {
                        newDevices.Add(device);
                    }
                }

                foreach (var device in newDevices)
                {
                    inputAssigner.TryRegisterDevice(device);
                }
            }
        }
    }
}
