/*
 * Builds and plays a DOTweenAnimation's tween in OnStart. When waitComplete is true, its default,
 * the action keeps running until the tween's onComplete callback sets completed; otherwise it
 * finishes on the first execution.
 */
using Arbor;
using Arbor.BehaviourTree;
using DG.Tweening;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// DOTweenアニメーションを再生する
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/TweenAnimationPlay")]
    public class TweenAnimationPlay : ActionBehaviour
    {
        [SerializeField] private FlexibleField<DOTweenAnimation> tweenAnimation;
        [SerializeField] private FlexibleBool waitComplete = new FlexibleBool(true);

        private DOTweenAnimation tweenAnimationValue;
        private bool completed;

        protected override void OnStart()
        {
            // Reset on each start, so a completion from an earlier run does not end this one at
            // once.
            completed = false;
            tweenAnimationValue = tweenAnimation.value;
            tweenAnimationValue.CreateTween();
            tweenAnimationValue.DOPlay();
            // The handler is added to the tween just created, so each start hooks only its own
            // tween.
            tweenAnimationValue.tween.onComplete += () => { completed = true; };
        }

        protected override void OnExecute()
        {
            if (!waitComplete.value)
            {
                FinishExecute(true);
            }

            if (completed)
            {
                FinishExecute(true);
            }
        }
    }
}
