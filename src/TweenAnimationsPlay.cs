/*
 * Calls CreateTween on each non-null DOTweenAnimation in the list when the action starts, then
 * finishes with success on its first execution without waiting for any tween.
 */
using Arbor;
using Arbor.BehaviourTree;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// DOTweenアニメーションを再生する
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/TweenAnimationsPlay")]
    public class TweenAnimationsPlay : ActionBehaviour
    {
        [SerializeField] private List<DOTweenAnimation> tweenAnimations;

        protected override void OnStart()
        {
            // An unassigned list is skipped as a whole, and null entries in it are skipped one by
            // one.
            if (tweenAnimations == null) { return; }
            foreach (var anim in tweenAnimations)
            {
                if (anim == null) continue;
                anim.CreateTween();
            }
        }

        protected override void OnExecute()
        {
            FinishExecute(true);
        }
    }
}
