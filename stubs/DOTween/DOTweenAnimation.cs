// Stand-in for DOTween Pro's DOTweenAnimation component: its tween (target: this component) runs the set duration, delay, loops and ease on the engine loop but moves no value, as no animation target is serialized here.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;
        public float delay;
        public int loops = 1;
        public LoopType loopType;
        public Ease easeType = Ease.OutQuad;
        public bool isIndependentUpdate;
        public bool autoPlay = true;
        public bool autoKill = true;
        public Tween tween;

        protected virtual void Awake()
        {
            CreateTween(false, autoPlay);
        }

        protected virtual void OnDestroy()
        {
            tween.Kill();
            tween = null;
        }

        public void CreateTween(bool regenerateIfExists = false, bool andPlay = true)
        {
            if (tween != null)
            {
                if (tween.active && !regenerateIfExists)
                {
                    return;
                }
                tween.Kill();
            }
            tween = ShortcutExtensions.FloatTween(this, () => 0f, value => { }, 1f, duration)
                .SetDelay(delay)
                .SetLoops(loops, loopType)
                .SetEase(easeType)
                .SetAutoKill(autoKill)
                .SetUpdate(isIndependentUpdate);
            if (!andPlay)
            {
                tween.Pause();
            }
        }

        public void DOPlay()
        {
            tween.Play();
        }

        public void DOPause()
        {
            tween.Pause();
        }

        public void DOPlayBackwards()
        {
            tween.PlayBackwards();
        }

        // A killed or never made tween is made again, so a restart always plays.
        public void DORestart()
        {
            if (!tween.IsActive())
            {
                CreateTween(true, false);
            }
            tween.Restart();
        }

        public void DOKill()
        {
            tween.Kill();
            tween = null;
        }
    }
}
