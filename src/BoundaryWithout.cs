/*
 * Decorator condition that is the exact negation of the boundary's Within test. It passes while
 * the bound position lies outside the bound boundary, checked on every evaluation.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 境界外かどうか
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/BoundaryWithout")]    
    public class BoundaryWithout : Decorator
    {
        [SerializeField] FlexibleField<Boundary> boundary;
        [SerializeField] FlexibleVector3 position;

        protected override bool OnConditionCheck()
        {
            return !boundary.value.Within(position.value);
        }
    }
}
