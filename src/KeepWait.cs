/*
 * OnExecute never calls FinishExecute, so the action stays running until something outside it ends
 * it.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ステートが変わるまで実行を継続する
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/KeepWait")]
    public class KeepWait : ActionBehaviour
    {
        protected override void OnExecute()
        {
        }
    }
}
