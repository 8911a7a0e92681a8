/*
 * Draws a line between two portal connection points on the stage map and animates its endpoints
 * and line. Initialize resets colors and image, and ShowLine plays a delayed reveal. PlayAnimation
 * starts two endless tweens, a scrolling arrow texture and a color pulse, which run until
 * StopAnimation or destruction kills them. Each of the three sequences is kept in a field so a
 * later call can kill it, and isPlaying keeps PlayAnimation from stacking a second pair.
 */
using DG.Tweening;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ExecuteAlways makes lifecycle methods, including OnDestroy, run in edit mode too.
    /// </summary>
    [ExecuteAlways]
    public class StageMapPortalLine : MonoBehaviour, IStageMapPortalLine
    {
        /// <summary>
        /// Reads activeInHierarchy, so it is false whenever a parent is inactive, even after
        /// SetLineActive(true).
        /// </summary>
        public bool IsLineEnable => lineImage.gameObject.activeInHierarchy;
        public PortalAddress FromPortalAddress => connectionFrom.Address;
        public PortalAddress ToPortalAddress => connectionTo.Address;

        [SerializeField]
        private PortalConnectionPoint connectionFrom = default;
        [SerializeField]
        private PortalConnectionPoint connectionTo = default;

        [SerializeField]
        private StageMapPortalLinePoint fromPoint = default;
        [SerializeField]
        private StageMapPortalLinePoint toPoint = default;
        [SerializeField]
        private StageMapPortalLineImage lineImage = default;

        [SerializeField]
        Color stayPlayerAnimationColor = default;
        [SerializeField]
        private float animationDurationTimeSeconds = default;
        [SerializeField]
        private float animationWaitTimeSeconds = default;

        [SerializeField]
        private float showLineAnimationDurationTimeSeconds = default;
        [SerializeField]
        private float showLineDelayTimeSeconds = default;

        [SerializeField]
        private float scrollDurationTimeSeconds = default;
        [SerializeField]
        LoopType loopType = default;

        private Sequence sequence;
        private Sequence openSequence;
        private Sequence scrollSequence;

        private bool isPlaying = false;

        /// <summary>
        /// Returns the line to its resting look: default image, both ends Locked, default line
        /// color, and the line visible.
        /// </summary>
        public void Initialize()
        {
            lineImage.ChangeLineImageDefault();

            SetFromPointColor(StageMapPortalColorType.Locked);
            SetToPointColor(StageMapPortalColorType.Locked);
            SetLineColor(StageMapLineColorType.Default);
            SetLineActive(true);
        }

        public void SetFromPointColor(StageMapPortalColorType colorType)
        {
            fromPoint.SetPointColor(colorType);
            fromPoint.SetIconColor(colorType);
        }

        public void SetToPointColor(StageMapPortalColorType colorType)
        {
            toPoint.SetPointColor(colorType);
            toPoint.SetIconColor(colorType);
        }

        public void SetLineColor(StageMapLineColorType colorType)
        {
            lineImage.SetColor(colorType);
        }

        public void SetLineActive(bool isActive)
        {
            lineImage.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Kills a reveal that is still running, without completing it, before starting a new one
        /// delayed by showLineDelayTimeSeconds.
        /// </summary>
        public void ShowLine()
        {
            SetLineActive(true);
            openSequence?.Kill(false);
            openSequence = DOTween.Sequence()
                .Append(lineImage.ShowLineAnimation(showLineAnimationDurationTimeSeconds))
                .SetDelay(showLineDelayTimeSeconds);
        }

        public void SetLineFlipX(bool isFlipX)
        {
            lineImage.FlipImage.FlipX = isFlipX;
        }

        /// <summary>
        /// Ignored while already playing, so StopAnimation must run before a new call, for example
        /// to change isTurn.
        /// </summary>
        public void PlayAnimation(bool isTurn = false)
        {
            if (isPlaying) return;

            sequence = DOTween.Sequence();
            isPlaying = true;
            // Captured before scrolling starts so the OnKill callback can put the texture offset
            // back.
            var startOffset = lineImage.UIOffset.Offset;
            var endOffset = Vector2.left;

            lineImage.FlipImage.FlipX = isTurn;
            lineImage.ChangeLineImageArrow();
            // Moves the offset toward Vector2.left over each period. Incremental looping adds that
            // change again every cycle, so from (0, 0) the offset reaches (-1, 0), then (-2, 0),
            // and keeps scrolling. SetUpdate(true) runs it on unscaled time, so it keeps moving
            // when Time.timeScale is 0.
            scrollSequence = DOTween.Sequence()
                .Append(
                DOTween.To(() => lineImage.UIOffset.Offset, x => lineImage.UIOffset.Offset = x, endOffset, scrollDurationTimeSeconds)
                 .SetEase(Ease.Linear))
               .SetUpdate(true)
               .SetLoops(-1, LoopType.Incremental)
               .OnKill(() => lineImage.UIOffset.Offset = startOffset);

            // Each round waits, then fades points, icons and line together toward
            // stayPlayerAnimationColor. It waits again and fades them to the StayPlayer colors.
            // The inspector's loopType decides how rounds repeat.
            sequence
                // 待機中のアニメーション
                .AppendInterval(animationWaitTimeSeconds)
                .Append(fromPoint.SetPointColorAnimation(stayPlayerAnimationColor, animationDurationTimeSeconds))
                .Join(toPoint.SetPointColorAnimation(stayPlayerAnimationColor, animationDurationTimeSeconds))
                .Join(fromPoint.SetIconColorAnimation(stayPlayerAnimationColor, animationDurationTimeSeconds))
                .Join(toPoint.SetIconColorAnimation(stayPlayerAnimationColor, animationDurationTimeSeconds))
                .Join(lineImage.SetColorAnimation(stayPlayerAnimationColor, animationDurationTimeSeconds))

                // かがやくアニメーション待機秒数
                .AppendInterval(animationWaitTimeSeconds)
                .Append(fromPoint.SetPointColorAnimation(StageMapPortalColorType.StayPlayer, animationDurationTimeSeconds))
                .Join(toPoint.SetPointColorAnimation(StageMapPortalColorType.StayPlayer, animationDurationTimeSeconds))
                .Join(fromPoint.SetIconColorAnimation(StageMapPortalColorType.StayPlayer, animationDurationTimeSeconds))
                .Join(toPoint.SetIconColorAnimation(StageMapPortalColorType.StayPlayer, animationDurationTimeSeconds))
                .Join(lineImage.SetColorAnimation(StageMapLineColorType.StayPlayer, animationDurationTimeSeconds))

                // アニメーションループ設定
                .SetLoops(-1, loopType)
                .SetUpdate(true);
        }

        /// <summary>
        /// Kills with completion, unlike ShowLine, and also ends a pending reveal. The scroll's
        /// OnKill restores the start offset.
        /// </summary>
        public void StopAnimation()
        {
            isPlaying = false;
            lineImage.ChangeLineImageDefault();
            sequence?.Kill(true);
            scrollSequence?.Kill(true);
            openSequence?.Kill(true);
        }

        public void PlayFromPointAnimation()
        {
            fromPoint.PlayEffect();
        }

        public void PlayToPointAnimation()
        {
            toPoint.PlayEffect();
        }

        public void SetEnableFromPointFrame(bool isEnabled)
        {
            fromPoint.SetEnableFrame(isEnabled);
        }

        public void SetEnableToPointFrame(bool isEnabled)
        {
            toPoint.SetEnableFrame(isEnabled);
        }

        /// <summary>
        /// Kills all three sequences so no tween keeps driving objects of this destroyed line.
        /// </summary>
        void OnDestroy()
        {
            sequence?.Kill(true);
            scrollSequence?.Kill(true);
            openSequence?.Kill(true);
        }
    }
}
