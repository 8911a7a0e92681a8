/*
 * On Start, builds an endlessly looping DOTween sequence that bounces each TextMeshPro character
 * by offset and back. Every character's bounce is joined in parallel but delayed by its index. The
 * sequence ignores Unity's time scale.
 */
namespace Gardador.SBW
{
    using DG.Tweening;
    using UnityEngine;

    public class LoadingTextMeshAnimation : MonoBehaviour
    {
        [SerializeField]
        [Header("文字のオフセットアニメーション値")]
        private Vector3 offset = new Vector3(0f, 30f, 0f);

        [SerializeField]
        [Header("オフセットアニメーション時間")]
        private float duration = 0.4f;
        
        /// <summary>
        /// Per-index delay: with 0.07, character 3 starts 0.21 s after character 0.
        /// </summary>
        [SerializeField]
        [Header("文字毎のアニメーションズレ時間")]
        private float sequenceDelayPerCharacter = 0.07f;
        
        /// <summary>
        /// Pause after each bounce; one loop lasts as long as the slowest character: its delay plus
        /// duration plus this.
        /// </summary>
        [SerializeField]
        [Header("インターバル")]
        private float interval = 2.0f;

        [SerializeField]
        private TMPro.TextMeshProUGUI tmpro;

        void Start()
        {
            // Character count is read once here, so text changed after Start isn't animated.
            var tmproAnimator = new DOTweenTMPAnimator(this.tmpro);

            // Sequenceを作成
            var sequence = DOTween.Sequence();
            // -1 loops forever.
            sequence.SetLoops(-1);
            // Uses unscaled time, so it keeps moving while time scale is zero.
            sequence.SetUpdate(true);

            // 1文字ずつアニメーション
            for (int i = 0; i < tmproAnimator.textInfo.characterCount; ++i)
            {
                // 座標を取得
                var charOffset = tmproAnimator.GetCharOffset(i);

                // Indexの文字を上下させて戻すアニメーションを作る
                var tweener = DOTween.Sequence()
                    .Append(tmproAnimator.DOOffsetChar(i, charOffset + this.offset, this.duration).SetEase(Ease.OutFlash, 2f))
                    .AppendInterval(this.interval)
                    .SetDelay(this.sequenceDelayPerCharacter * i);

                // Join()で同時に再生するように登録しておく。
                sequence.Join(tweener);
            }
            
        }
    }
}
