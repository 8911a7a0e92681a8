/*
 * Animates the score being converted into coins, driven by a progress value from a timeline clip.
 * Whenever that value changes, the score counts down from its full value to zero while the coin
 * counter rises toward coins plus reward. The reward label is refreshed, and a count-up sound
 * ticks while the clip plays. Because of ExecuteAlways, it also previews in edit mode, where it
 * uses a plain "+reward" label and plays no sound or tween. InitializeScore sets the values and
 * the localized label's argument before playback.
 */
using System.Text;
using LeTai.TrueShadow;
using DarkTonic.MasterAudio;
using UnityEngine;
using TMPro;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    /// <summary>
    /// タイムラインに沿ってスコアの変換表示を行うViewクラス
    /// </summary>
    [ExecuteAlways]
    public class ResultScoreCoinConvertView : MonoBehaviour
    {
        [SerializeField]
        private FloatRangeRecipient scoreConvertTimeLineValue;
        [SerializeField]
        private SushiCoinCounterView sushiCoinCounterView;
        [SerializeField]
        private TMP_Text scoreText;
        [SerializeField]
        private TrueShadow scoreTextShadow;
        [SerializeField]
        private DOTweenAnimation scoreTextAnimation;
        [SerializeField]
        private TMP_Text sushiCoinRewardText;
        [SerializeField]
        private LocalizedString sushiCoinRewardString;
        [SerializeField]
        private float countUpSEDelay = 0.2f;
        [SerializeField, SoundGroup]
        private string countUpSE = "";

        /// <summary>
        /// These values are drawn until InitializeScore runs, which includes edit-mode previews.
        /// </summary>
        private int score = 12345678;
        private int sushiCoin = 1000;
        private int sushiCoinReward = 500;
        /// <summary>
        /// This holds the last progress that was drawn; Update skips redrawing while the timeline
        /// value equals it.
        /// </summary>
        private float currentProgress;
        private float countUpSElapsed;
        /// <summary>
        /// One reused builder serves both the score text and the edit-mode reward text.
        /// </summary>
        private StringBuilder stringBuilder = new StringBuilder(16);

        /// <summary>
        /// ポップアップテキスト表示を初期化
        /// </summary>
        public void InitializeScore(int score, int sushiCoin, int sushiCoinReword)
        {
            this.score = score;
            this.sushiCoin = sushiCoin;
            this.sushiCoinReward = sushiCoinReword;
            // Starting the timer at the full delay makes the first frame of clip playback play the
            // sound at once.
            this.countUpSElapsed = countUpSEDelay;
            currentProgress = 0f;
            // Draws progress 0, which shows the full score and the unchanged coin count.
            UpdateText(0f);

            var param = new System.Collections.Generic.Dictionary<string, object>
            {
                { "0", sushiCoinReword }
            };
            // The single argument is a dictionary whose "0" entry holds the reward.
            sushiCoinRewardString.Arguments = new object[] { param };
        }

        private void Awake()
        {
            // In edit mode no subscriptions are made, and Update alone drives the preview.
            if (!Application.isPlaying)
            {
                return;
            }

            // The score text tween restarts on clip enter and pauses on clip exit; AddTo ends both
            // subscriptions when this component is destroyed.
            scoreConvertTimeLineValue.OnClipEnter()
                .Subscribe(_ =>
                {
                    scoreTextAnimation.DORestart();
                })
                .AddTo(this);

            scoreConvertTimeLineValue.OnClipExit()
                .Subscribe(_ =>
                {
                    scoreTextAnimation.DOPause();
                })
                .AddTo(this);
        }

        private void Update()
        {
            if (scoreConvertTimeLineValue == null)
            {
                return;
            }

            // This is an exact float comparison, so any change in the timeline value triggers a
            // redraw.
            if (currentProgress == scoreConvertTimeLineValue.CurrentValue)
            {
                return;
            }

            UpdateText(scoreConvertTimeLineValue.CurrentValue);
            UpdateCountUpSE();
        }

        private void UpdateText(float progress)
        {
            currentProgress = progress;

            if (sushiCoinCounterView != null)
            {
                // The target is coins plus reward clamped to the range 0 to 99999999, and the
                // interpolated value is truncated. For example, 1000 coins, a reward of 500 and
                // progress 0.5 give 1250.
                var sushiCoinSub = (int)Mathf.Lerp(sushiCoin, Mathf.Clamp(sushiCoin + sushiCoinReward, 0, 99999999), progress);
                sushiCoinCounterView.SetText(sushiCoinSub);
            }

            if (scoreText != null)
            {
                // For example, a score of 1000 at progress 0.25 shows 750, and progress 1 shows 0.
                var scoreSub = (int)Mathf.Lerp(score, 0, progress);
                stringBuilder.Clear();
                stringBuilder.Append(scoreSub);
                scoreText.SetText(stringBuilder);
                // The shadow's hash is rebuilt from the shown number and the font hash, so it
                // changes whenever the displayed score does.
                scoreTextShadow.CustomHash = scoreSub + scoreText.font.hashCode;
            }

            if (sushiCoinRewardText != null)
            {
                // Play mode shows the localized reward string; edit mode builds "+reward"
                // directly.
                if (Application.isPlaying)
                {
                    var str = sushiCoinRewardString.GetLocalizedString();
                    sushiCoinRewardText.SetText(str);
                }
                else
                {
                    stringBuilder.Clear();
                    stringBuilder.Append("+");
                    stringBuilder.Append(sushiCoinReward);
                    sushiCoinRewardText.SetText(stringBuilder);
                }
            }
        }

        private void UpdateCountUpSE()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            // Sound plays only while a clip is playing and only on frames where the progress
            // changed.
            if (!scoreConvertTimeLineValue.IsPlayingClip())
            {
                return;
            }

            // Once the accumulated time passes countUpSEDelay, one sound plays and the timer
            // resets. With the 0.2 default, this gives roughly five sounds per second.
            countUpSElapsed += Time.fixedUnscaledDeltaTime;

            if (countUpSEDelay < countUpSElapsed)
            {
                MasterAudio.PlaySoundAndForget(countUpSE);
                countUpSElapsed = 0f;
            }
        }

        private void OnDestroy()
        {
            // The tween is completed before it is killed.
            scoreTextAnimation.DOKill(true);
        }
    }
}
