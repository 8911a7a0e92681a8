/*
 * Drives the in-game stage map page: it builds the map from the model's stage map data, colours
 * each area part by whether it is current, explored or locked, marks portal lines as passed on
 * warps and moves the leader's marker over the current area's image every frame. Opening the menu
 * switches the given PlayerInput to the UI action map and subscribes several close triggers into
 * model.Disposables. Closing reverts that switch, clears those subscriptions and tells the model.
 * Initialize wires the open, close, tutorial and area events, and OnDestroy releases the line
 * observers, the switcher and the leader watch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityScreenNavigator.Runtime.Core.Page;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
    public class StageMapPresenter : BasePagePresenter
    {
        [SerializeField] private StageMapPageView pageView;
        [Inject] private IStageMapModel model;
        [Inject] private IPlayerInputAssigner playerInputAssigner;

        /// <summary>
        /// Holds only the leader watch from UpdateLeaderPlayer; it is cleared each time the leader
        /// is resolved again.
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        /// <summary>
        /// Set by the area subscription to the part for the current area; Update does nothing while
        /// it is null.
        /// </summary>
        private IStageMapParts currentAreaParts;
        /// <summary>
        /// One observer per portal line; an OnWarped event looks one up by its from and to
        /// addresses.
        /// </summary>
        private List<StageMapPortalLineObserver> lineObserverList = new List<StageMapPortalLineObserver>();
        /// <summary>
        /// A new switcher is made on each Open; the one before it is disposed first.
        /// </summary>
        private InputActionMapSwitcher inputActionMapSwitcher;
        private IPlayer leaderPlayer;

        public override IEnumerator Initialize()
        {
            UpdateLeaderPlayer();
            UpdateMapVisibility();
            // While the tutorial covers the screen the whole page is hidden; it shows again when
            // the cover goes.
            model.InGameTutorialEvent.IsScreenCovered
                .TakeUntilDestroy(this)
                .Subscribe(isScreenCovered => pageView.SetActive(!isScreenCovered));

            // Open requests are dropped unless the game state is Playing.
            model.OnOpenStageMapMenu
                .TakeUntilDestroy(this)
                .Where(_ => model.GameState.Current.Value == GameState.Playing)
                .Subscribe(playerInput => Open(playerInput));

            model.OnCloseStageMapMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ => pageView.Close());

            // Each new area reads IsShowMap again, so the map can be shown in one area and hidden
            // in the next.
            model.OnAreaStarted
                .TakeUntilDestroy(this)
                .Subscribe(_ => UpdateMapVisibility());

            SetUpStageMap(model.GetStageMapData());
            yield break;
        }

        private void Open(PlayerInput playerInput)
        {
            pageView.Open();
            model.PushEnterStageMapMenu();

            inputActionMapSwitcher?.Dispose();
            inputActionMapSwitcher = new InputActionMapSwitcher(playerInput);
            inputActionMapSwitcher.SwitchUI();

            // Each close trigger is filtered by model.IsOpened and added to model.Disposables, so
            // the Clear in CloseStageMap removes them all at once and the next Open subscribes
            // fresh ones.
            inputActionMapSwitcher.InputActions.UI.StageMap
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => model.IsOpened)
                .Subscribe(_ => CloseStageMap(inputActionMapSwitcher))
                .AddTo(model.Disposables);

            inputActionMapSwitcher.InputActions.UI.Cancel
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => model.IsOpened)
                .Subscribe(_ => CloseStageMap(inputActionMapSwitcher))
                .AddTo(model.Disposables);

            playerInputAssigner.OnUpdated
                .TakeUntilDestroy(this)
                .Where(_ => model.IsOpened)
                .Subscribe(_ => CloseStageMap(inputActionMapSwitcher))
                .AddTo(model.Disposables);

            // Only Failed and GameOver close the open map; other states are ignored.
            model.GameState.Current
                .TakeUntilDestroy(this)
                .Where(_ => model.IsOpened)
                .Where(current => current == GameState.Failed || current == GameState.GameOver)
                .Subscribe(_ => CloseStageMap(inputActionMapSwitcher))
                .AddTo(model.Disposables);

            model.InGameTutorialEvent.IsScreenCovered
                .TakeUntilDestroy(this)
                .Where(x => x && model.IsOpened)
                .Subscribe(_ => CloseStageMap(inputActionMapSwitcher))
                .AddTo(model.Disposables);
        }

        /// <summary>
        /// Input is reverted to its previous action map first, then the close triggers are dropped,
        /// then the model is told the menu closed.
        /// </summary>
        private void CloseStageMap(InputActionMapSwitcher inputActionMapSwitcher)
        {
            inputActionMapSwitcher.Revert();
            model.Disposables.Clear();
            model.CloseStageMapMenu();
        }

        private void SetUpStageMap(IStageMapData stageMapData)
        {
            // With no data nothing is built or subscribed, and Update stays idle because
            // currentAreaParts is never set.
            if (stageMapData == null) { return; }

            var stageMap = pageView.CreateMap(stageMapData.StageMapPrefab);
            SetUpGoalMaker(stageMap.GoalMarker);

            foreach (var line in stageMap.PortalLinesList)
            {
                line.Initialize();
                var from = model.GetCondition(line.FromPortalAddress);
                var to = model.GetCondition(line.ToPortalAddress);
                // Each observer gets the conditions of both end portals of its line.
                var lineObserver = new StageMapPortalLineObserver(line, from, to);
                lineObserverList.Add(lineObserver);
            }

            model.OnWarped
                .TakeUntilDestroy(this)
                .Subscribe(warpPortal =>
                {
                    // The warped portal must be in PortalDataArray and have a line from its
                    // Address to its WarpAddress; First throws otherwise.
                    var portalData = model.PortalDataArray.Where(x => x.Address == warpPortal.Address).First();
                    var fromAddress = portalData.Address;
                    var toAddress = portalData.WarpAddress;
                    var lineObserver = lineObserverList.Where(x => x.IsMatch(fromAddress, toAddress)).First();
                    lineObserver.MarkAsPassed();
                });

            var partsConditionList = new List<StageMapPartsCondition>();

            foreach (var parts in stageMap.StageMapPartsList)
            {
                partsConditionList.Add(new StageMapPartsCondition(parts));
            }

            // ObserveEveryValueChanged polls Area each frame and emits the first value and every
            // change. With parts for areas 1, 2 and 3, after visiting 1 and moving to 2, part 2
            // gets CurrentAreaColor and is marked explored, part 1 gets UnlockedAreaColor and part
            // 3 gets LockedAreaColor.
            model.CurrentArea
                .ObserveEveryValueChanged(x => x.Area)
                .TakeUntilDestroy(this)
                .Subscribe(currentAreaNumber =>
                {
                    foreach (var partsCondition in partsConditionList)
                    {
                        var color = pageView.CurrentAreaColor;

                        if (partsCondition.Parts.Area == currentAreaNumber)
                        {
                            partsCondition.SetIsExplored(true);
                            // If several parts share the current area number, the last one in the
                            // list is used for the marker.
                            currentAreaParts = partsCondition.Parts;
                        }
                        else
                        {
                            color = partsCondition.IsExplored ?
                                pageView.UnlockedAreaColor : pageView.LockedAreaColor;
                        }

                        partsCondition.Parts.SetColor(color);
                    }
                });
        }

        private void SetUpGoalMaker(IStageMapGoalMarker goalMarker)
        {
            if (goalMarker == null) { return; }

            // The marker starts locked; only later changes to the goal portal's IsOpened alter it.
            goalMarker.SetColorType(StageMapPortalColorType.Locked);
            var portalData = model.PortalDataArray
                .Where(x => x.IsGoal)
                .FirstOrDefault();

            if (portalData== null)
            {
                return;
            }

            model.GetCondition(portalData.Address)
                .ObserveEveryValueChanged(x => x.IsOpened)
                .TakeUntilDestroy(this)
                .Skip(1)
                .Subscribe(isOpened => PlayEffect(goalMarker, isOpened).Forget());
        }

        private async UniTask PlayEffect(IStageMapGoalMarker goalMarker, bool isOpen)
        {
            // Any running effect is stopped first, so a quick reopen or close starts from a clean
            // state.
            goalMarker.StopEffect();

            if (isOpen)
            {
                goalMarker.PlayEffect();
                // When opening, the colour and frame change only after ShowLineDelaySeconds, so
                // the effect first plays on the locked marker; closing applies them at once.
                await UniTask.Delay(TimeSpan.FromSeconds(pageView.ShowLineDelaySeconds));
            }

            var goalColor = isOpen ? StageMapPortalColorType.Unlocked : StageMapPortalColorType.Locked;
            goalMarker.SetColorType(goalColor);
            goalMarker.SetEnableFrame(isOpen);
        }

        private void UpdateMapVisibility()
        {
            // Visibility is all or nothing: alpha 1 when the model shows the map, 0 otherwise.
            var valueAlpha = model.IsShowMap ? 1f : 0f;
            pageView.SetAlpha(valueAlpha);
        }

        private void UpdateLeaderPlayer()
        {
            // Clearing first keeps only one leader watch alive across repeated calls.
            disposables.Clear();
            leaderPlayer = model.PlayerList.GetLeader();
            if (leaderPlayer == null) { return; }
            pageView.SetPlayerFaceIcon(leaderPlayer.Condition.ID, leaderPlayer.Character);

            // When the current leader loses IsLeader the leader is looked up again; if none is
            // found the watch stops and Update idles.
            this.ObserveEveryValueChanged(_ => leaderPlayer.Condition.IsLeader)
                .DistinctUntilChanged()
                .Where(isLeader => !isLeader)
                .Subscribe(_ => UpdateLeaderPlayer())
                .AddTo(disposables);
        }

        void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        void Update()
        {
            if (currentAreaParts == null || leaderPlayer == null) { return; }

            var playerPositionInWorld = leaderPlayer.Transform.position;
            // The leader's world position is converted to a local position on the current area
            // part's image.
            var localPositionOnImage = currentAreaParts.GetIconPosition(playerPositionInWorld);
            pageView.SetPlayerMarkerPosition(localPositionOnImage);
        }

        private void OnDestroy()
        {
            // Clears any close triggers still live if the page is destroyed while the menu is
            // open.
            model.Disposables?.Clear();
            pageView.RemoveLifecycleEvent(this);
            currentAreaParts = null;
            inputActionMapSwitcher?.Dispose();

            foreach (var lineObserver in lineObserverList)
            {
                lineObserver.Dispose();
            }
            lineObserverList = null;
            disposables.Dispose();
        }
    }
}
