using System;

namespace Gardador.SBW
{
    /// <summary>
    /// ミッションガイドメッセージノードのインターフェース
    /// </summary>
    public interface IMissionGuidMessageNode
    {
        /// <summary>
        /// 表示するメッセージの Key を登録する
        /// </summary>
        void SetMessageEntry(string entryKey);

        /// <summary>
        /// 表示アニメーションを再生する
        /// </summary>
        void Show(Action onComplete = null);

        /// <summary>
        /// 指定時間後に非表示アニメーションを再生する
        /// </summary>
        /// <param name="delaySeconds"> アニメーションを再生するまでの時間 </param>
        /// <param name="onComplete"> Hide 完了後の処理 </param> 
        void Hide(float delaySeconds, Action onComplete = null);

        /// <summary>
        /// 「ミッションガイドメッセージ」の配置イン時の演出を再生する
        /// </summary>
        /// <param name="onComplete"> アニメーションを再生し終わった時に実行する処理 </param>
        void PlayEnterAnimation(Action onComplete = null);

        /// <summary>
        /// 「ミッションガイドメッセージ」の配置アウト時の演出を再生する
        /// </summary>
        /// <param name="onComplete"> アニメーションを再生し終わった時に実行する処理 </param>
        void PlayExitAnimation(Action onComplete = null);

        /// <summary>
        /// 自身のゲームオブジェクトを破棄する
        /// </summary>
        void Destroy();
    }
}
