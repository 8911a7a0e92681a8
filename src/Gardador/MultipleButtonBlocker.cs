/*
 * Stops several registered buttons from acting on near-simultaneous clicks. The first click marks
 * its button as the pressed one for 0.2 seconds, and during that time IsValid is true only for
 * that button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Gardador
{
    /// <summary>
    /// 複数ボタンブロッカー
    /// </summary>
    public class MultipleButtonBlocker
    {
        /// <summary>
        /// ボタンのブロック時間
        /// </summary>
        private static readonly float BlockingTime = 0.2f;

        // 押されているボタン
        private Button pressedButton;

        /// <summary>
        /// 登録
        /// </summary>
        public void Register(Button button)
        {
            button.OnClickAsObservable()
                .TakeUntilDestroy(button)
                .Subscribe(_ =>
                {
                    this.Block(button);
                });
        }

        /// <summary>
        /// 有効か
        /// </summary>
        public bool IsValid(Button button)
        {
            // Example: A clicked at 0 s and B at 0.1 s leave IsValid(B) false until the timer
            // clears at 0.2 s, while IsValid(A) stays true.
            return this.pressedButton == button || this.pressedButton == null;
        }

        /// <summary>
        /// ブロック
        /// </summary>
        private void Block(Button button)
        {
            // Clicks during the block neither replace the pressed button nor extend the block.
            if (this.pressedButton != null)
            {
                return;
            }

            this.pressedButton = button;
            Observable.Timer(System.TimeSpan.FromSeconds(BlockingTime))
                .Subscribe(_ =>
                {
                    this.pressedButton = null;
                });
        }
    }
}
