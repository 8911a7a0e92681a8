/*
 * Stops the behaviour tree that runs this action, then reports success so the action itself also
 * finishes.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ビヘイビアツリー実行本体を終了させる
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/BehaviourTree/BehaviourTreeStopSelf")]
    public class BehaviourTreeStopSelf : ActionBehaviour
    {
        protected override void OnExecute()
        {
            // behaviourTree is inherited from the ActionBehaviour base rather than declared in
            // this class.
            behaviourTree.Stop();
            FinishExecute(true);
        }
    }
}
