/*
 * Reads the component held by animatorComponent, which by default is looked up on this object
 * itself. It then publishes it through animatorSlot as an AnimancerClipPlayer for other Arbor
 * nodes to use.
 */
using Arbor;
using Animancer;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// エネミーからアニメーターを取得する
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("Enemy/Animator.Get")]
    [BehaviourTitle("EnemyAnimator.Get")]
    public class AnimancerGetCalculator : Calculator
    {
        [SerializeField, SlotType(typeof(AnimancerClipPlayer))] private FlexibleComponent animatorComponent = new FlexibleComponent(FlexibleHierarchyType.Self);
        [SerializeField] private OutputSlot<AnimancerClipPlayer> animatorSlot;
        public override void OnCalculate()
        {
            // The as cast gives null when the component is missing or of another type; then
            // SetValue is skipped and the slot keeps whatever it held before.
            var animator = animatorComponent.value as AnimancerClipPlayer;
            if(animator != null)
            {
                animatorSlot.SetValue(animator);
            }
        }
    }
}
