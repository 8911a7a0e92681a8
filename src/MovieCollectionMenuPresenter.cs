/*
 * Connects the movie collection list to the movie model. On initialize it creates one button per
 * visible entry. Each button's select, deselect and submit events update the thumbnail and info,
 * play cursor sounds, or start playback for obtained items. Every input handler is ignored while
 * either container is transitioning, while the page is inactive, while a movie sequence is
 * playing, or while the stage's map objects are inactive. Leaving the page stops the movie and
 * then waits until the sequence flag drops.
 */
using System;
using System.Collections;
using System.Linq;
using Cysharp.Threading.Tasks;
using Gardador.SBW.Sound;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class MovieCollectionMenuPresenter : BasePagePresenter
    {
        [SerializeField]
        private MovieCollectionMenuPageView pageView;

        [SerializeField]
        private CollectionListPresenter collectionListPresenter;

        [Inject] private IMovieCollectionModelSetter movieModel;
        [Inject] private IDemoMovieModelSetter demoMovieModelSetter;
        [Inject] private ICollectionModelSetter collectionModelSetter;

        public override void DidPushEnter()
        {
            SetPlayableNearlyEndTime();
        }

        public override IEnumerator WillPopExit()
        {
            // Asks the demo model to stop every frame until the sequence reports it has finished.
            // The sequence clears its flag only after it has faded back and restored the stage
            // objects.
            while (movieModel.IsPlayMovieSequence.Value)
            {
                demoMovieModelSetter.StopMovie();
                yield return null;
            }

            base.WillPopExit();
        }

        public override IEnumerator Cleanup()
        {
            // Holds cleanup until any running movie sequence finishes, so the page is not torn
            // down during playback.
            while (movieModel.IsPlayMovieSequence.Value)
            {
                yield return null;
            }
        }

        public override IEnumerator WillPushExit()
        {
            return base.WillPushExit();
        }

        public override IEnumerator Initialize()
        {
            collectionListPresenter.Initialize(ItemType.Movie);

            // コレクション選択時のコンテナ
            var collectionContainer = PageContainer.Find(collectionModelSetter.CollectionSelectMenuContainerKey);
            // オプション表示時のコンテナ
            var optionPageContainer = PageContainer.Find("OptionPageContainer");

            // The loop runs over the returned buttons, so the button count, not the number of
            // movies, bounds the indices used below.
            var collectionListButtons = collectionListPresenter.CollectionList.CreateButtonsByViewCount(movieModel.MovieData);
            var firstMasterIndex = 0;
            for (var i = 0; i < collectionListButtons.Length; i++)
            {
                // Copied so that each subscription captures its own index instead of the shared
                // loop variable.
                var index = i;
                var button = collectionListButtons[index];
                // If this returns null, the select handler fetches the item again after
                // CreateVisibleRangeItems has run.
                var item = collectionListPresenter.CollectionList.GetItem(index);
                var itemData = GetMovieData(index);
                // This movie's position in the master list, used to look up its thumbnail. IndexOf
                // gives -1 when itemData is not in the list.
                var masterIndex = movieModel.MovieMasterData.MovieDataList.ToList().IndexOf(itemData);

                // 初回選択時のみ表示名を作成
                if (index == 0)
                {
                    collectionListPresenter.DecideKeyGuide.UpdateActive(item.Content.CoverType);
                    // The first button's master index is saved so the coroutine below can show its
                    // thumbnail once the container transition ends.
                    firstMasterIndex = masterIndex;
                }

                button.Button.OnSelectCallback
                      .TakeUntilDestroy(this)
                      .Where(_ => !collectionContainer.IsInTransition && !optionPageContainer.IsInTransition && gameObject.activeInHierarchy &&
                                  !movieModel.IsPlayMovieSequence.Value && movieModel.SelectedStageModel.IsActiveMapObjects)
                      .Subscribe(_ =>
                       {
                           // Makes sure the items around the selected index exist before the item,
                           // thumbnail and info for that index are read.
                           collectionListPresenter.CollectionList.CreateVisibleRangeItems(index);
                           if (item == null)
                           {
                               item = collectionListPresenter.CollectionList.GetItem(index);
                           }

                           pageView.SetSpriteThumbnailImage(movieModel.MovieMasterData.FindThumbnailImageSprite(masterIndex));
                           collectionListPresenter.DecideKeyGuide.UpdateTextMovie(item.Content.CoverType);

                           // インフォメーション表示
                           collectionListPresenter.OnSelect(index, item.Content);
                       });


                button.Button.OnDeselectCallback
                      .TakeUntilDestroy(this)
                      .Where(_ => !collectionContainer.IsInTransition && !optionPageContainer.IsInTransition && gameObject.activeInHierarchy &&
                                  !movieModel.IsPlayMovieSequence.Value && movieModel.SelectedStageModel.IsActiveMapObjects)
                      .Subscribe(_ =>
                       {
                           SE.CursorB();
                           collectionListPresenter.CollectionList.OnDeselect(index);
                       });

                button.Button.OnSubmitCallback
                      .TakeUntilDestroy(this)
                      .Where(_ => !collectionContainer.IsInTransition && !optionPageContainer.IsInTransition && gameObject.activeInHierarchy &&
                                  !movieModel.IsPlayMovieSequence.Value && movieModel.SelectedStageModel.IsActiveMapObjects)
                      .Subscribe(_ =>
                       {
                           // Only obtained items start playback. The sequence is not awaited, and
                           // its IsPlayMovieSequence flag blocks further input until it completes.
                           if (item.Content.IsObtained)
                           {
                               SE.DecidedB();
                               movieModel.PlayMovieSequenceAsync(itemData.LoadSceneReference, itemData.SceneName).Forget();
                           }
                           else
                           {
                               SE.CancelB();
                           }
                       });
            }
            yield return null;

            // A ReactiveProperty sends its current value on subscribe. The root therefore shows at
            // once when no sequence is running and stays hidden for a whole sequence.
            movieModel.IsPlayMovieSequence
                      .TakeUntilDestroy(this)
                      .Subscribe(value => { pageView.Root.SetActive(!value); });
            collectionModelSetter.UIActions.Cancel
                                 .PerformedAsObservable()
                                 .TakeUntilDestroy(this)
                                 .Where(_ => !collectionContainer.IsInTransition && !optionPageContainer.IsInTransition && gameObject.activeInHierarchy &&
                                             !movieModel.IsPlayMovieSequence.Value && movieModel.SelectedStageModel.IsActiveMapObjects)
                                 .Subscribe(_ =>
                                  {
                                      SE.CancelA();
                                      collectionModelSetter.SetInputChangeCategory(false);
                                      collectionContainer.Pop(true);
                                      optionPageContainer.Pop(true);
                                  });

            IEnumerator SetFirstThumbnailImageAfterTransition()
            {
                // Runs after the collection container finishes transitioning and uses the master
                // index saved for the first button.
                yield return new WaitUntil(() => !collectionContainer.IsInTransition);
                pageView.SetSpriteThumbnailImage(movieModel.MovieMasterData.FindThumbnailImageSprite(firstMasterIndex));
            }

            StartCoroutine(SetFirstThumbnailImageAfterTransition());

            collectionListPresenter.CollectionList.UpdateCollectedCount();
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }

        private MovieData GetMovieData(int index)
        {
            // Matches the master entry by the item ID of the movie at this index. Returns null
            // when no master entry has that ID.
            return movieModel.MovieMasterData.MovieDataList.FirstOrDefault(masterData => masterData.ItemId == movieModel.MovieData[index].ID);
        }
    }
}
