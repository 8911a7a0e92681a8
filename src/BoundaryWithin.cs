/*
 * Decorator condition that passes while the bound position lies inside the bound boundary. It
 * hands the test to the boundary's Within check on every evaluation.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 境界内かどうか
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/BoundaryWithin")]
    public class BoundaryWithin : Decorator
    {
        [SerializeField] FlexibleField<Boundary> boundary;
        [SerializeField] FlexibleVector3 position;


        protected override bool OnConditionCheck()
        {
            return boundary.value.Within(position.value);
        }
    }
}
