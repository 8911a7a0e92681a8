/*
 * Behaviour-tree action that appends the given switch to a list supplied through an Arbor field,
 * then succeeds.
 */
using System.Collections.Generic;
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class SwitchListAdd : ActionBehaviour
    {
        [SerializeField] FlexibleField<SwitchGimmickBase> switchGimmick;
        [SerializeField] FlexibleField<IList<SwitchGimmickBase>> list;
        protected override void OnExecute()
        {
            list.value.Add(switchGimmick.value);
            FinishExecute(true);
        }
    }
}
