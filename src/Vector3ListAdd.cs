/*
 * Appends the target vector to the given list and reports success; the list must be assigned, and
 * equal vectors are added again rather than merged.
 */
using Arbor;
using Arbor.BehaviourTree;
using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Vector3のリストに登録する。
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Vector3List.Add")]
    public class Vector3ListAdd : ActionBehaviour
    {
        [SerializeField] private FlexibleVector3 target;
        [SerializeField] private FlexibleField<IList<Vector3>> list;


        protected override void OnExecute()
        {
            list.value.Add(target.value);
            FinishExecute(true);
        }
    }
}
