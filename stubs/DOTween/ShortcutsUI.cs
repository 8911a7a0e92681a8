// Stand-in for DOTween's UI module shortcuts as src calls them (CanvasGroup and Graphic fades and colours, Image fill, ScrollRect position): each is a tween on the named value.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.FloatTween(target, () => target.alpha, value => target.alpha = value, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new TweenerCore<Color>(target, () => target.color, value => target.color = value, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.FloatTween(target, () => target.color.a, value =>
            {
                Color color = target.color;
                color.a = value;
                target.color = color;
            }, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.FloatTween(target, () => target.fillAmount, value => target.fillAmount = value, endValue, duration);
        }

        public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2>(target, () => target.normalizedPosition, value => target.normalizedPosition = snapping ? new Vector2(Mathf.Round(value.x), Mathf.Round(value.y)) : value, endValue, duration, Vector2.LerpUnclamped, Vector2.Distance);
        }
    }
}
