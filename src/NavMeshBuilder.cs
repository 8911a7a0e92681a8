/*
 * Bakes the assigned NavMeshSurface once in Start, from the scene geometry present at that moment.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Gardador.SBW
{
    public class NavMeshBuilder : MonoBehaviour
    {
        [SerializeField]
        private NavMeshSurface surface;
        private void Start()
        {
            surface.BuildNavMesh();
        }
    }
}
