/*
 * Adds the source transform to a PositionConstraint's sources, with the weight taken from the wait
 * field (default 1.0), and reports success.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;
using UnityEngine.Animations;

namespace Gardador.SBW
{
    /// <summary>
    /// PositionConstraintにソースを追加する
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/PositionConstraintAddSource")]
    public class PositionConstraintAddSource : ActionBehaviour
    {
        [SerializeField] private FlexibleField<PositionConstraint> positionConstraint;
        [SerializeField] private FlexibleTransform source;
        [SerializeField] private FlexibleFloat wait = new FlexibleFloat(1.0f);

        protected override void OnExecute()
        {
            // Each run appends one more source; the sources already on the constraint are kept.
            positionConstraint.value.AddSource(new ConstraintSource() 
            {
                sourceTransform = source.value,
                weight = wait.value
            });
            FinishExecute(true);
        }
    }
}
