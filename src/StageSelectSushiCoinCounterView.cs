/*
 * Plays the coin reward sequence on the stage select screen. It sets the counter to the old value,
 * fills the reward text with the added amount from the localized string and restarts the panel's
 * in animation. After 1 second it plays the reward text animations and counts up over 1 second,
 * and after 2 more seconds it plays the panel animation backwards. A new call cancels the
 * remaining waits of the previous sequence.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    /// <summary>
    /// SushiCoinの取得報酬演出
    /// SushiCoinが取得したらそれが加算される処理だが、Stage終了後いきなり数値が増えるのはわかりづらいため、
    /// StageSelectに戻った時に数えているような演出入れる
    /// </summary>
    public class StageSelectSushiCoinCounterView: MonoBehaviour
    {
        [SerializeField] private SushiCoinCounterView counterView;
        [SerializeField] private DOTweenAnimation inAnimation;

        [SerializeField] private TMP_Text rewardText;
        [SerializeField] private DOTweenAnimation rewardTextInAnimation;
        [SerializeField] private DOTweenAnimation rewardTextFadeAnimation;
        [SerializeField] private LocalizedString sushiCoinRewardString;

        private CancellationTokenSource cancellationTokenSource;
        
        private readonly Dictionary<string, object> localVariables = new Dictionary<string, object>();
        private readonly object[] localVariableArguments = new object[1];

        public void PlayAcquisitionEffect(int currentCoin, int addCoin)
        {
            // On the first call the dictionary is wrapped in the arguments array and assigned to
            // the LocalizedString. Later calls only update key "0", which the string reads when it
            // is formatted.
            if (localVariables.Count == 0)
            {
                localVariables.Add("0", addCoin);
                localVariableArguments[0] = localVariables;
                sushiCoinRewardString.Arguments = localVariableArguments;
            }
            else
            {
                localVariables["0"] = addCoin;
            }

            counterView.SetText(currentCoin);
            InOutAnimation(currentCoin, addCoin).Forget();
        }
        
        private async UniTask InOutAnimation(int currentCoin, int addCoin)
        {
            // Cancelling the earlier run stops its pending delays, so its closing animation cannot
            // hide the new sequence.
            ChancelPrevTask();
            
            cancellationTokenSource = new CancellationTokenSource();
            var cancelToken = cancellationTokenSource.Token;
            
            // The reward text starts fully transparent, and the restarted text animations bring it
            // in.
            rewardText.color = new Color(1,1,1,0);
            rewardText.SetText(sushiCoinRewardString.GetLocalizedString());
            inAnimation.DORestart();
            await UniTask.Delay(System.TimeSpan.FromSeconds(1.0f), false, PlayerLoopTiming.Update, cancelToken);
            
            rewardTextInAnimation.DORestart();
            rewardTextFadeAnimation.DORestart();
            // Counting happens only for a positive amount. For example, current 90 and add 20
            // counts from 90 to 110 over 1 second.
            if (addCoin > 0)
            {
                counterView.PlayCoinTextAnimation(currentCoin, currentCoin + addCoin, 1.0f, null, null);
            }
            
            await UniTask.Delay(System.TimeSpan.FromSeconds(2.0f), false, PlayerLoopTiming.Update, cancelToken);
            inAnimation.DOPlayBackwards();
        }
        
        private void ChancelPrevTask()
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }
        }
        
        /// <summary>
        /// Cancels any running sequence and kills the three tweens so that nothing touches this
        /// object after it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            ChancelPrevTask();
            inAnimation.DOKill();
            rewardTextInAnimation.DOKill();
            rewardTextFadeAnimation.DOKill();
        }
    }
}
