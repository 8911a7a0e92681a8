/*
 * Score page shown in the sub page container. InitializePageView hands the values to the coin
 * conversion view and hides the new-record label. PlayStartAnimation either calls back at once
 * when no coins can be added, or plays the timeline, shows the new-record label for a high score,
 * and calls back once the director stops.
 */
using System;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Playables;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    /// <summary>
    /// スコア画面コンポーネント
    /// </summary>
    public class ResultScorePageView : Page
    {
        [SerializeField]
        private PlayableDirector playableDirector;
        [SerializeField]
        private CanvasGroup newRecordLabelCanvasGroup;
        [SerializeField]
        private ResultScoreCoinConvertView resultScoreCoinConvertView;

        /// <summary>
        /// These are copies of the initialized values; PlayStartAnimation's skip check reads
        /// sushiCoin and sushiCoinReward.
        /// </summary>
        private int score = 12345678;
        private int sushiCoin;
        private int sushiCoinReward;
        private bool isHiScore;

        /// <summary>
        /// ポップアップテキスト表示を初期化
        /// </summary>
        public void InitializePageView(int score, int sushiCoin, int sushiCoinReword, bool isHiScore)
        {
            resultScoreCoinConvertView.InitializeScore(score, sushiCoin, sushiCoinReword);
            this.isHiScore = isHiScore;
            this.score = score;
            this.sushiCoin = sushiCoin;
            this.sushiCoinReward = sushiCoinReword;
            // The new-record label stays hidden until the animation starts.
            SetActiveNewRecordLabel(false);
        }

        /// <summary>
        /// アニメーション開始
        /// </summary>
        public void PlayStartAnimation(Action onComplete)
        {
            // 共になしのチップは加算できないのでスキップする
            if(sushiCoinReward <= 0 || 99999999 <= sushiCoin)
            {
                // For example, 99999999 coins or a reward of 0 completes at once, with no timeline
                // and no new-record label.
                onComplete();
                return;
            }

            playableDirector.Play();

            // The callback fires on the first Update in which the director is not playing, and
            // then only once; AddTo ends the subscription when this object is destroyed.
            this.UpdateAsObservable()
                .First(_ => !playableDirector.IsPlaying())
                .Subscribe(_ => onComplete())
                .AddTo(this);

            SetActiveNewRecordLabel(isHiScore);
        }

        private void SetActiveNewRecordLabel(bool isActive)
        {
            newRecordLabelCanvasGroup.gameObject.SetActive(isActive);
        }

        private void OnDestroy()
        {
        }
    }
}
