/*
 * Presenter for the score page. Initialize feeds the score, current coins, the reward from
 * ScoreToRewardCoin and the high-score flag to the view before it shows. After the push completes,
 * it plays the start animation, waits waitTimeSecond and then until popping is allowed. It then
 * adds the reward coins and pops the page. DidPopExit reports the pop to the model, which lets
 * ResultPresenter continue.
 */
using System;
using System.Collections;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// リザルトスコア画面プレゼンター
    /// </summary>
    public class ResultScorePresenter : BasePagePresenter
    {
        [SerializeField]
        private ResultScorePageView pageView;
        [SerializeField]
        private float waitTimeSecond = 2f;

        [Inject]
        private IResultModelSetter model;

        public override void DidPushEnter()
        {
            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
            var targetPageContainer = PageContainer.Find(model.ResultKeyData.ResultPageContainerKey);

            pageView.PlayStartAnimation(() =>
            {
                // Setup starts only after the animation, or its immediate skip, calls back.
                Setup().Forget();
            });

            async UniTask Setup()
            {
                await UniTask.Delay(TimeSpan.FromSeconds(waitTimeSecond));
                // This waits until both containers are idle, the object is active and no scene is
                // loading.
                await UniTask.WaitWhile(() =>
                {
                    return !IsCanPop();
                });

                // Coins are added to the model only here; the animation beforehand is display
                // only.
                model.AddCoin(model.ScoreToRewardCoin(model.Score.Value));

                // The pop is started without waiting for it to finish.
                targetPageContainer.Pop().ToUniTask().Forget();
            }

            bool IsCanPop()
            {
                return !targetPageContainer.IsInTransition &&
                        !mainPageContainer.IsInTransition &&
                        gameObject.activeInHierarchy &&
                        !model.IsLoadingScene;
            }
        }

        public override void DidPopExit()
        {
            model.PopExitScoreView();
        }

        public override IEnumerator Initialize()
        {
            pageView.InitializePageView(model.Score.Value, model.SushiCoin.Value, model.ScoreToRewardCoin(model.Score.Value), model.IsHiScore());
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
    }
}
