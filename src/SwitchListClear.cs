/*
 * Behaviour-tree action that empties a switch list supplied through an Arbor field, then succeeds.
 */
using System.Collections.Generic;
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class SwitchListClear : ActionBehaviour
    {
        [SerializeField] FlexibleField<IList<SwitchGimmickBase>> list;
        protected override void OnExecute()
        {
            list.value.Clear();
            FinishExecute(true);
        }
    }
}
