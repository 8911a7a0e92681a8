/*
 * Does nothing but report success on its first execution, so it completes at once wherever it is
 * placed.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ユニット
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Unit")]
    public class UnitAction : ActionBehaviour
    {
        protected override void OnExecute()
        {
            FinishExecute(true);
        }
    }
}
