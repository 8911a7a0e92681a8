/*
 * On Awake, limits the active A* Pathfinding recast graph to the Ground layer and then rescans it.
 */
using Pathfinding;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// An execution order of 4000 runs this Awake after components that have lower order values.
    /// </summary>
    [DefaultExecutionOrder(4000)]
    public class StageNavimeshScanner : MonoBehaviour
    {
        private void Awake()
        {
            RecastGraph graph = AstarPath.active.data.recastGraph;
            int groundMask = 1 << LayerMask.NameToLayer("Ground");
            graph.mask = (LayerMask)groundMask;
            AstarPath.active.Scan();
        }
    }
}
