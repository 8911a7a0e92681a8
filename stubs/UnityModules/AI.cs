// Stand-in for Unity's navigation: no NavMesh exists here, so sampling, paths and warps fail honestly; agents hold what is set on them.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathPartial,
        PathInvalid
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public class NavMeshPath
    {
        public Vector3[] corners => Array.Empty<Vector3>();
        public NavMeshPathStatus status => NavMeshPathStatus.PathInvalid;

        public void ClearCorners()
        {
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            return false;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            return false;
        }
    }

    public class NavMeshData : Object
    {
    }

    public class NavMeshSurface : MonoBehaviour
    {
        public NavMeshData navMeshData { get; set; }

        // Nothing to build from: no meshes exist here.
        public void BuildNavMesh()
        {
        }

        public AsyncOperation UpdateNavMesh(NavMeshData data)
        {
            return new AsyncOperation(null);
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; set; }
        public float speed { get; set; }
        public float angularSpeed { get; set; }
        public float acceleration { get; set; }
        public float stoppingDistance { get; set; }
        public float radius { get; set; }
        public float height { get; set; }
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 nextPosition { get; set; }
        public float remainingDistance => 0f;
        public bool hasPath => false;
        public bool pathPending => false;
        public bool isOnNavMesh => false;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return false;
        }

        public bool Warp(Vector3 newPosition)
        {
            return false;
        }

        public void Move(Vector3 offset)
        {
        }

        public void ResetPath()
        {
        }
    }
}
