/*
 * Drives the world map menu page. Initialize builds a button for each eligible world and wires
 * select, deselect and submit to updating the preview, playing sounds and loading that world's
 * stage select scene. It also wires the cancel and world map actions and input reassignment to
 * popping the page. WillPushEnter shows the player name panel when the model allows it, and
 * DidPopExit reverts the input map and closes the menu. Button and action handlers are ignored
 * while the container is in transition, the object is inactive or the model is loading, and all
 * subscriptions end when this object is destroyed.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections;
using UniRx;
using Gardador.SBW.Sound;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class WorldMapMenuPresenter : BasePagePresenter
    {
        [SerializeField]
        private WorldMapMenuPageView pageView;

        [SerializeField]
        private StageSelectPlayerNamePanel playerNamePanel;

        [Inject]
        private IWorldMapMenuModelSetter model;

        [Inject]
        private IPlayerInputAssigner inputAssigner;

        public override IEnumerator WillPushEnter()
        {
            model.PushEnterWorldMapMenu();

            if (model.IsActiveControlPlayerPanel())
            {
                var user = model.GetUser();
                playerNamePanel.SetNameText(user.Item2);
                playerNamePanel.SetPlayerColor(user.Item1);
                playerNamePanel.Enter(true);
            }

            yield break;
        }

        public override void DidPopExit()
        {
            // Undoes the UI input switch made in Initialize before the menu closes.
            model.InputActionMapSwitcher.Revert(true);
            model.CloseWorldMapMenu();
        }

        public override IEnumerator Initialize()
        {
            // Starts hidden; WillPushEnter shows it only when the model allows.
            playerNamePanel.Exit(false);

            model.InputActionMapSwitcher.SwitchUI(pageView.UIInputModule);
            var mainPageContainer = UnityScreenNavigator.Runtime.Core.Page.PageContainer.Find(model.MainPageContainerKey);

            // Waits until the container is idle, this object is active and loading has finished,
            // then plays the cancel sound and pops the main page. The wait is cancelled if this
            // object is destroyed.
            async UniTask ClosePageAsync()
            {
                await UniTask.WaitWhile(
                    () => mainPageContainer.IsInTransition || !gameObject.activeInHierarchy || model.IsLoading,
                    PlayerLoopTiming.Update,
                    this.GetCancellationTokenOnDestroy());

                SE.CancelA();
                mainPageContainer.Pop(true).ToUniTask().Forget();
            }

            // Set after the first active world, so the map root starts at the icon of the
            // lowest-index active world. The Select call at the end then moves it to the current
            // world.
            var isSelectedIndex = false;
            // Only indices below ClearWorld are visited, e.g. ClearWorld 3 checks indices 0 to 2.
            // Among these, a world not unlocked by default gets its icon hidden and no button.
            for (var i = 0; i < model.ClearWorld; i++)
            {
                // Copied on each pass so every callback captures its own index rather than the
                // shared loop variable.
                var index = i;
                var worldData = model.WorldMasterData.WorldDataList[index];

                var worldIcon = pageView.WorldIcons[index];

                var isActive = worldData.IsDefaultUnlock;
                worldIcon.SetActive(isActive);

                if (!isActive)
                {
                    continue;
                }

                var button = pageView.CreateButton();
                button.SetImageSprite(model.WorldMasterData.FindWorldMapButtonSprite(index));
                button.SetActive(isActive);

                //選択したとき
                button.Button.OnSelectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => !mainPageContainer.IsInTransition && gameObject.activeInHierarchy && !model.IsLoading)
                    .Subscribe(_ =>
                    {
                        Select(index);
                        //スクロールビューの制御
                        pageView.ScrollView.Scroll(index, true);

                    });

                //非選択になったとき
                button.Button.OnDeselectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => !mainPageContainer.IsInTransition && gameObject.activeInHierarchy && !model.IsLoading)
                    .Subscribe(_ =>
                    {
                        SE.CursorA();
                    });

                button.Button.OnSubmitCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => !mainPageContainer.IsInTransition && gameObject.activeInHierarchy && !model.IsLoading)
                    .Subscribe(_ => OnSelected(index).Forget());

                if (isSelectedIndex)
                {
                    continue;
                }

                pageView.SetMapRootPosition(worldIcon.LookAtPoint, worldIcon.Offset);
                isSelectedIndex = true;
            }

            //戻るボタン(キャンセルを受ける)
            model.UIActions
               .Cancel
               .PerformedAsObservable()
               .TakeUntilDestroy(this)
               .Where(_ => !mainPageContainer.IsInTransition && gameObject.activeInHierarchy && !model.IsLoading)
               .Subscribe(_ => ClosePageAsync().Forget());

            model.UIActions
               .WorldMap
               .PerformedAsObservable()
               .TakeUntilDestroy(this)
               .Where(_ => !mainPageContainer.IsInTransition && gameObject.activeInHierarchy && !model.IsLoading)
               .Subscribe(_ => ClosePageAsync().Forget());

            // Not filtered by the page state, but ClosePageAsync still waits for those conditions
            // before popping.
            inputAssigner.OnUpdated
                .TakeUntilDestroy(this)
                .Subscribe(_ => ClosePageAsync().Forget());

            // Select takes a zero-based index, so a CurrentWorld of 2 selects index 1.
            Select(model.CurrentWorld - 1);

            yield break;
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }

        /// <summary>
        /// Refreshes the whole preview for a zero-based world index. Lookups keyed by world number,
        /// such as the hidden icon, the displayed number and the treasure counts, use worldID + 1.
        /// </summary>
        private void Select(int worldID)
        {
            pageView.ScrollView.SetSelectIndex(worldID);

            var worldIcon = pageView.WorldIcons[worldID];

            pageView.SetMapRootPosition(worldIcon.LookAtPoint, worldIcon.Offset);
            pageView.SetWorldPreviewImage(model.WorldMasterData.FindWorldPreviewImageSprite(worldID));
            pageView.SetWorldNameSpriteEntryKey(model.WorldMasterData.FindWorldNameSpriteKey(worldID));
            pageView.SetActiveWorldIcons(model.ClearWorld - 1, model.WorldMasterData.WorldDataList[worldID].HideWorldIconIDList);
            pageView.SetEnableHiddenTomIcon(model.HiddenTomConditionRepository.IsFind(worldID + 1));
            pageView.PlayEffect(model.WorldMasterData.FindEffectPrefabReference(worldID)).Forget();
            pageView.SetWorldNumberText(worldID + 1);

            var worldTreasures = model.ItemPlacementResolver.GetWorldPlacementItemCount(worldID + 1);
            pageView.SetTreasureCountText(worldTreasures.Item1, worldTreasures.Item2);
        }

        private async UniTaskVoid OnSelected(int worldID)
        {
            // Plays the decide sound when IsSelectedStageSelectMap is true and the cancel sound
            // otherwise, but the scene load is awaited in both cases.
            if (model.IsSelectedStageSelectMap(worldID))
            {
                SE.DecidedA();
            }
            else
            {
                SE.CancelB();
            }

            await model.LoadStageSelectSceneAsync(worldID);
        }
    }
}
