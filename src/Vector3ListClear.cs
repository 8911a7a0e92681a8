/*
 * Empties the Vector3 list and reports success; every holder of that same list instance sees it
 * emptied.
 */
using Arbor;
using Arbor.BehaviourTree;
using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Vector3のリストをクリアする。
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Vector3List.Clear")]
    public class Vector3ListClear : ActionBehaviour
    {
        [SerializeField] private FlexibleField<IList<Vector3>> list;

        protected override void OnExecute()
        {
            list.value.Clear();
            FinishExecute(true);
        }
    }
}
