/*
 * Runs the result sequence once the page has finished entering. In a multiplayer game with a
 * positive total score, it puts a crown on the top scorer and shows a score pop-up at each
 * player's position. After that it waits, pushes the score view into the sub page container and
 * resumes only when the model reports that view popped. It then pushes one treasure page per item
 * found inside gold present boxes, waiting for each page to exit. Last, it saves the stage
 * condition and notifies the model. Awake and OnDestroy register the presenter with the view's
 * lifecycle events so DidPushEnter gets called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UniRx;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// リザルト画面プレゼンター
    /// </summary>
    public class ResultPresenter : BasePagePresenter
    {
        [SerializeField]
        private ResultPageView pageView;

        [Inject]
        private IResultModelSetter model;

        public override void DidPushEnter()
        {
            // This token is cancelled when the GameObject is destroyed, but only the wait on each
            // treasure page's exit uses it.
            var token = this.GetCancellationTokenOnDestroy();
            // Forget starts the sequence without making DidPushEnter wait for it.
            Setup(token).Forget();
        }

        private async UniTask Setup(System.Threading.CancellationToken token)
        {
            // The main container hosts the treasure pages and the sub container hosts the score
            // view; each is looked up once by its key from the model.
            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
            var subPageContainer = PageContainer.Find(model.ResultKeyData.ResultPageContainerKey);

            if (model.PlayerList.IsMultiPlayerExsists() && model.GetTotalScore() > 0)
            {
                var targetCanvas = GetComponentInParent<Canvas>().rootCanvas;

                // Players is indexed directly by the ID from GetMaxScorePlayerID, so that ID must
                // be a valid index into the list.
                var topScorePlayer = model.PlayerList.Players[model.GetMaxScorePlayerID()];
                pageView.ShowCrown(topScorePlayer.Position);

                foreach (var player in model.PlayerList.Players)
                {
                    var id = player.Condition.ID;
                    // Only the player whose Condition.ID matches the top scorer gets isTopScore,
                    // which selects the larger pop-up font.
                    var isTopScore = id == topScorePlayer.Condition.ID;
                    pageView.ResultScorePopUpper.PopUp(player.Position, model.GetScore(id), id, isTopScore);
                }
            }

            // This view-configured pause lets the pop-ups show before the score view appears.
            await UniTask.Delay(TimeSpan.FromSeconds(pageView.PushEnterScoreViewDelay));

            // The push waits until any transition in the sub container has finished.
            await UniTask.WaitWhile(() =>
            {
                return subPageContainer.IsInTransition;
            });
            await subPageContainer.Push(model.ResultKeyData.ResultScoreViewKey);

            await UniTask.WaitWhile(() =>
            {
                return subPageContainer.IsInTransition;
            });

            // This resumes on the model's score-view pop signal, which ResultScorePresenter raises
            // from DidPopExit.
            await model.OnPopExitScoreView;
            // A fresh input switcher is built from the player input before the treasure pages
            // appear.
            model.TreasureResultModel.SetInputActionMapSwitcher(model.Input);
            var itemList = GetItemList();
            // Treasures are shown strictly one at a time; with an empty list the loop is skipped
            // and saving follows at once.
            for(int i = 0; i < itemList.Count; i++)
            {
                var resultTreasureData = new ResultTreasureData(itemList[i]);
                model.SetIsItemObtained(resultTreasureData.ItemData.ID);
                model.TreasureResultModel.SetShowResultTreasureData(resultTreasureData);
                await mainPageContainer.Push(model.ResultKeyData.TreasureResultViewKey);
                // The first OnExit value after subscribing ends this wait, so the next treasure is
                // pushed only after the current page calls Exit.
                await model.TreasureResultModel.OnExit.ToUniTask(true, token);
            }

            // Saving happens only after every treasure has been marked as obtained.
            model.SaveStageCondition();
            model.NotifyFinishResultView();

            // Collects the contents of every gold present box across all players, in player order,
            // keeping duplicates. For example, two gold boxes holding 2 and 1 items give 3 entries
            // and therefore 3 treasure pages.
            IReadOnlyList<ItemData> GetItemList()
            {
                var itemList = new List<ItemData>();
                foreach (var player in model.PlayerList.Players)
                {
                    var goldenPresents = player.Inventory.ContainerInventory.Where(x => x.Item.ID == ItemID.PresentBox_Gold)
                            .SelectMany(x => x.Container);

                    itemList.AddRange(goldenPresents);
                }
                return itemList;
            }
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
