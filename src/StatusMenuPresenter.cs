/*
 * Drives the status menu page. On Initialize it creates the preview lights, then for each player a
 * status panel chosen by player count, an equipment preview offset by player index, and a top
 * status page with its own model. A player's preview is rebuilt whenever that player's slot sets
 * or removes an accessory or costume, and the right stick turns it every frame. On close, each
 * player's preview is destroyed, the slot update is sent and the model is saved. The page pops
 * itself once every player in a group of two or more is ready, or when input assignment changes.
 */
using Cysharp.Threading.Tasks;
using System.Collections;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class StatusMenuPresenter : BasePagePresenter
    {
        [SerializeField]
        StatusMenuPageView pageView;

        [Inject]
        IStatusModelSetter model;
        [Inject]
        IPlayerInputAssigner inputAssigner;
        [Inject]
        IStageSelectMapPlayerList playerList;

        GameObject previewLightsRoot;

        public override IEnumerator WillPushEnter()
        {
            model.PushEnterStatusMenu();
            yield break;
        }

        public override IEnumerator WillPopExit()
        {
            // Passing true includes inactive children, so containers in hidden panels are waited
            // on too.
            var pageContainers = gameObject.GetComponentsInChildren<PageContainer>(true);
            // Exit waits until no nested container is in transition, so the page is not torn down
            // while a panel's own page is still moving.
            yield return new WaitWhile(() => pageContainers.Any(x => x.IsInTransition));
        }

        public override void DidPopExit()
        {
            // The model is told only after the pop exit has finished.
            model.CloseStatusMenu();
        }

        public override IEnumerator Initialize()
        {
            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
            var mainModalContainer = ModalContainer.Find(model.MainModalContainerKey);
            // One lights object serves every preview and is destroyed in OnDestroy.
            previewLightsRoot = model.PreviewGenerator.CreateLights();

            foreach (var player in playerList.Players)
            {
                var playerIndex = player.Index;
                var isLeader = player.IsLeader;
                var statusPanel = CreateStatusPanel(isLeader);
                // The player's UI input is routed to this panel's input module; the close handler
                // sets it back to null.
                player.PlayerInput.uiInputModule = statusPanel.UIInputModule;

                var offset = pageView.PreviewOffset;
                offset *= playerIndex;

                var preview = model.PreviewGenerator.Generate(offset);
                statusPanel.SetEquipmentPreview(preview);

                // The first ApplyEquipment shows the current equipment; the slot subscriptions
                // below rebuild it on each later change.
                var equipmentSlot = model.PlayerEquipmentSlotList.GetEquipmentSlot(playerIndex);
                preview.ApplyEquipment(playerIndex, equipmentSlot);

                statusPanel.KeyGuideParent.keyGuidePlayerInput = player.PlayerInput;
                statusPanel.KeyGuideParent.RefreshKeyGuides();
                // The callback gets the loaded page and gives its StatusTopMenuPresenter a new
                // StatusPanelModel built from this player's input, action map switcher, page
                // container, event system and purchase permission.
                statusPanel.StatusPageContainer.Push(model.StatusMenuKeyData.StatusTopViewKey, true, true, (Page page) =>
                {
                    var modelSetter = new StatusPanelModel();
                    // The ID here is PlayerInput.playerIndex, which is separate from player.Index,
                    // the value used for the preview and the slot.
                    modelSetter.SetPlayerID(player.PlayerInput.playerIndex);
                    modelSetter.SetInputActionMapSwitcher(player.InputActionMapSwitcher);
                    modelSetter.SetStatusPageContainer(statusPanel.StatusPageContainer);
                    modelSetter.SetMultiplayerEventSystem(statusPanel.MultiplayerEventSystem);
                    modelSetter.SetIsPlayerPurchasable(player.CanPurchase);
                    page.GetComponent<StatusTopMenuPresenter>().SetModel(modelSetter);
                }, true);

                // Each slot change regenerates the whole preview model, and TakeUntilDestroy ends
                // these subscriptions together with this presenter.
                equipmentSlot.OnSetAccessory.TakeUntilDestroy(this).Subscribe(_ =>
                {
                    preview.ApplyEquipment(playerIndex, equipmentSlot);
                });

                equipmentSlot.OnRemoveAccessory.TakeUntilDestroy(this).Subscribe(_ =>
                {
                    preview.ApplyEquipment(playerIndex, equipmentSlot);
                });

                equipmentSlot.OnSetCostume.TakeUntilDestroy(this).Subscribe(_ =>
                {
                    preview.ApplyEquipment(playerIndex, equipmentSlot);
                });

                equipmentSlot.OnRemoveCostume.TakeUntilDestroy(this).Subscribe(_ =>
                {
                    preview.ApplyEquipment(playerIndex, equipmentSlot);
                });

                // Each player has its own close handler. The input module is detached first, then
                // the preview and the panel's reference to it are destroyed, then this player's
                // slot is updated and the model saved, so with three players Save runs three
                // times.
                model.OnCloseStatusMenu.TakeUntilDestroy(this).Subscribe(_ =>
                {
                    player.PlayerInput.uiInputModule = null;
                    preview.Destroy();
                    statusPanel.DestroyEquipmentPreview();
                    model.UpdateEquipmentSlot(playerIndex);
                    model.Save();
                });

                var uiActionMap = player.InputActionMapSwitcher.InputActions.UI;
                // Runs every frame; the stick's x is negated, so full right (x = 1) passes -1 to
                // UpdateRotateY.
                this.UpdateAsObservable().TakeUntilDestroy(this).Subscribe(_ =>
                {
                    var stick = uiActionMap.RightStick.ReadValue<Vector2>();
                    preview.UpdateRotateY(-stick.x);
                });
            }

            // The count is reset before the subscription below, so readiness starts fresh for this
            // menu.
            model.ResetReadyOkPlayerCount();

            // NOTE プレイヤー数に関してはこのクラスが監視するのはおかしい。マルチプレイ用のクラスを新たに作るべきだが、省略
            model.ReadyOkPlayerCount.TakeUntilDestroy(this).Where(_ =>
            {
                // A single player never triggers this pop; with three players it fires once the
                // count reaches 3.
                return playerList.Players.Count >= 2;
            }).Where(count => count >= playerList.Players.Count).Subscribe(_ =>
            {
                Forget();
                async UniTask Forget()
                {
                    // The pop waits until the main container is idle, holds no more than two pages
                    // and no modal is in transition. It then pops only if this page is still on
                    // the stack, so a page already removed is not popped again.
                    await UniTask.WaitWhile(() =>
                    {
                        return mainPageContainer.IsInTransition ||
                               mainPageContainer.Pages.Count > 2 ||
                               mainModalContainer.IsInTransition;
                    });
                    if (mainPageContainer.Pages.Contains(pageView))
                    {
                        mainPageContainer.Pop(true).ToUniTask().Forget();
                    }
                }
            });

            // Any change in input assignment closes the menu under the same wait conditions.
            inputAssigner.OnUpdated.TakeUntilDestroy(this).Subscribe(_ =>
            {
                Forget();
                async UniTask Forget()
                {
                    await UniTask.WaitWhile(() =>
                    {
                        return mainPageContainer.IsInTransition ||
                               mainPageContainer.Pages.Count > 2 ||
                               mainModalContainer.IsInTransition;
                    });
                    if (mainPageContainer.Pages.Contains(pageView))
                    {
                        mainPageContainer.Pop(true).ToUniTask().Forget();
                    }
                }
            });

            // sushiCoinViewCount holds the value last shown; Skip(1) drops the first value the
            // stream delivers, which SetText has just shown.
            var sushiCoinViewCount = model.SushiCoinHolder.Count.Value;
            pageView.SushiCoinCounterView.SetText(sushiCoinViewCount);
            model.SushiCoinHolder.Count.TakeUntilDestroy(this).Skip(1).Subscribe(value =>
            {
                var duration = pageView.SushiCoinAnimationDuration;
                // Each animation starts from the value last shown, and the callback stores what
                // the view reports back, so the next animation starts from that number and not the
                // original count.
                pageView.SushiCoinCounterView.PlayCoinTextAnimation(sushiCoinViewCount, value, duration, x => sushiCoinViewCount = x);
            });

            yield break;

            IStatusPanelSetter CreateStatusPanel(bool isLeader)
            {
                // One player gets the single panel; with two players the leader gets the 1P layout
                // and the other player 2P; three or more get the multi panel.
                if (playerList.Players.Count == 1)
                {
                    return pageView.CreateSingleStatusPanel();
                }

                if (playerList.Players.Count == 2)
                {
                    return isLeader
                        ? pageView.CreateTwoPlayerStatusPanel1P()
                        : pageView.CreateTwoPlayerStatusPanel2P();
                }

                return pageView.CreateMultiStatusPanel();
            }
        }

        void Awake()
        {
            // Registering with the page is what makes the page call WillPushEnter, WillPopExit,
            // DidPopExit and Initialize here.
            pageView.AddLifecycleEvent(this);
        }

        void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);

            // The lights exist only if Initialize ran, so the null check covers a presenter
            // destroyed before that.
            if (previewLightsRoot != null)
            {
                Destroy(previewLightsRoot);
            }
        }
    }
}
