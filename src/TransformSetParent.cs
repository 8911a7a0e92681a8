/*
 * Reparents the target transform and then sets its local position and rotation under the new
 * parent, reporting success.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// トランスフォームの親を指定する。
    /// </summary>
    public class TransformSetParent : ActionBehaviour
    {
        [SerializeField] private FlexibleTransform target;
        [SerializeField] private FlexibleTransform parent;
        [SerializeField] private FlexibleVector3 localPosition;
        [SerializeField] private FlexibleQuaternion localRotation;

        protected override void OnExecute()
        {
            var targetValue = target.value;
            // The parent setter keeps the world pose, but the next line overwrites it, so the
            // result depends only on the given local values; a null parent moves the target to the
            // scene root, where local equals world.
            targetValue.parent = parent.value;
            targetValue.SetLocalPositionAndRotation(localPosition.value, localRotation.value);

            FinishExecute(true);
        }
    }
}
