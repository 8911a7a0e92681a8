/*
 * Creates behaviour trees from prefabs and switches to a given tree, with optional finish and
 * finalize callbacks that default to null.
 */
using System;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    public interface IEnemyBehaviour
    {
        BehaviourTree CreateBehaviourTree(BehaviourTree prefab);
        void SwitchBehaviourTree(BehaviourTree behaviourTree,
            Action onFinish = null,
            Action onFinalize = null);
    }
}
