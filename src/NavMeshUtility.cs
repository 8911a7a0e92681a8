/*
 * Returns the nearest navigation mesh point to a random spot within maxDistance of center.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Gardador.SBW
{
    public static class NavMeshUtility
    {
        public static Vector3 GetRandomPoint(Vector3 center, float maxDistance)
        {
            // insideUnitSphere varies height too, so the spot may lie above or below center.
            Vector3 randomPos = UnityEngine.Random.insideUnitSphere * maxDistance + center;
            NavMeshHit hit;
            NavMesh.SamplePosition(randomPos, out hit, maxDistance, NavMesh.AllAreas);
            return hit.position;
        }
    }
}
