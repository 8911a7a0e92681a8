/*
 * While playing, colors the gizmos green or red by whether this position lies inside the nearest
 * A* navmesh node, and marks both the nearest point found and the node's own position.
 */
using Pathfinding;
using UnityEngine;

namespace Gardador.SBW
{
    public class ContainsPointTester : MonoBehaviour
    {
        void OnDrawGizmos()
        {
            //ゲーム中しか動かないように
            if (Application.isPlaying == false)
            {
                return;
            }

            var pos = this.transform.position;
            var nearestNodeInfo = AstarPath.active.GetNearest(pos);
            var meshNode = nearestNodeInfo.node as MeshNode;
            Gizmos.color = meshNode.ContainsPoint(pos) ? Color.green : Color.red;

            Gizmos.DrawSphere(nearestNodeInfo.position, 0.2f);
            Gizmos.DrawSphere((Vector3)meshNode.position, 0.2f);
        }

    }
}
