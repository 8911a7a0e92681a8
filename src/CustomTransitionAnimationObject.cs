/*
 * Screen Navigator transition asset that animates only the root RectTransform. It eases the
 * anchored position, the scale and a CanvasGroup alpha from the before values to the after values.
 * Setup must run before SetTime, because Setup finds or adds the CanvasGroup that SetTime writes.
 * SetTime maps elapsed time through the delay, duration and easing into one rate shared by all
 * three values.
 */
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Shared;

namespace Gardador.SBW
{
    /// <summary> 
    /// Rootだけ操作するように書き換え
    /// </summary>
    [CreateAssetMenu(menuName = "Screen Navigator/Custom Transition Animation")]
    public sealed class CustomTransitionAnimationObject : TransitionAnimationObject
    {
        [SerializeField] private float _duration = 0.3f;
        [SerializeField] private EaseType _easeType = EaseType.QuarticEaseOut;

        [SerializeField] private Vector3 _beforePosition = Vector3.zero;
        [SerializeField] private Vector3 _beforeScale = Vector3.one;
        [SerializeField] private float _beforeAlpha = 1f;
        [SerializeField] private float _delay;

        [SerializeField] private Vector3 _afterPosition = Vector3.zero;
        [SerializeField] private Vector3 _afterScale = Vector3.one;
        [SerializeField] private float _afterAlpha = 1f;

        /// <summary>
        /// The reported length includes the delay, so a duration of 0.3 with a delay of 0.1 reports
        /// 0.4.
        /// </summary>
        public override float Duration => _duration + _delay;

        private CanvasGroup _canvasGroup;

        /// <summary>
        /// Arguments left null keep the serialized defaults, such as a 0.3 second duration with
        /// quartic ease-out. There is no delay parameter, so instances made here keep a delay of 0.
        /// </summary>
        public static CustomTransitionAnimationObject CreateInstance(
            float? duration = null,
            EaseType? easeType = null,

            Vector3? beforePosition = null,
            Vector3? beforeScale = null,
            float? beforeAlpha = null,

            Vector3? afterPosition = null,
            Vector3? afterScale = null,
            float? afterAlpha = null)
        {
            var instance = CreateInstance<CustomTransitionAnimationObject>();
            instance.SetParams(
                duration: duration,
                easeType: easeType,

                beforePosition: beforePosition,
                beforeScale: beforeScale,
                beforeAlpha: beforeAlpha,

                afterPosition: afterPosition,
                afterScale: afterScale,
                afterAlpha: afterAlpha
            );
            return instance;
        }

        public override void Setup()
        {
            // Reuses an existing CanvasGroup on the root and adds one only when none is there.
            if (!RectTransform.gameObject.TryGetComponent<CanvasGroup>(out var c))
            {
                c = RectTransform.gameObject.AddComponent<CanvasGroup>();
            }

            _canvasGroup = c;
        }

        public override void SetTime(float time)
        {
            // Time before the delay ends is clamped to 0, so the before values hold. With a delay
            // of 0.1 and a duration of 0.3, a time of 0.25 gives 0.15 and a linear rate of 0.5
            // before easing.
            time = Mathf.Max(0, time - _delay);

            // A duration of 0 or less jumps straight to the after values instead of dividing by
            // zero.
            var rate = _duration <= 0f ? 1f : Mathf.Clamp01(time / _duration);
            rate = Easings.Interpolate(rate, _easeType);

            var position = Vector3.Lerp(_beforePosition, _afterPosition, rate);
            var scale = Vector3.Lerp(_beforeScale, _afterScale, rate);
            var alpha = Mathf.Lerp(_beforeAlpha, _afterAlpha, rate);

            //- Rootに対してだけ
            var container = RectTransform;
            container.anchoredPosition = position;
            container.localScale = scale;
            _canvasGroup.alpha = alpha;
        }

        //リアルタイム変更にも活用できる。
        public void SetParams(
            float? duration = null,
            EaseType? easeType = null,

            Vector3? beforePosition = null,
            Vector3? beforeScale = null,
            float? beforeAlpha = null,

            Vector3? afterPosition = null,
            Vector3? afterScale = null,
            float? afterAlpha = null)
        {
            // Only parameters with a value overwrite their fields, so one setting can change while
            // the rest stay as they were.
            if (duration.HasValue) _duration = duration.Value;
            if (easeType.HasValue) _easeType = easeType.Value;

            if (beforePosition.HasValue) _beforePosition = beforePosition.Value;
            if (beforeScale.HasValue) _beforeScale = beforeScale.Value;
            if (beforeAlpha.HasValue) _beforeAlpha = beforeAlpha.Value;

            if (afterPosition.HasValue) _afterPosition = afterPosition.Value;
            if (afterScale.HasValue) _afterScale = afterScale.Value;
            if (afterAlpha.HasValue) _afterAlpha = afterAlpha.Value;
        }
    }
}
