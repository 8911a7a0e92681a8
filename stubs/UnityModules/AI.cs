// Stand-in for Unity's navigation: no NavMesh exists here, so every plane counts as mesh: a sampled point is on it, paths fail honestly; an enabled agent counts as on the mesh and moves straight on its plane.
using System;
using UnityEngine.StandIn;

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

        /// <summary>
        /// maxDistance and areaMask are ignored, and the hit keeps distance 0 and mask 0, where
        /// Unity fills both in from the mesh.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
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

    // With no baked mesh here, an enabled agent counts as on the mesh and moves on its own horizontal plane:
    // straight toward its destination at its speed, or by the velocity or offset it is given.
    public class NavMeshAgent : Behaviour
    {
        static NavMeshAgent()
        {
            EngineLoop.Resetting += Schedule;
            Schedule();
        }

        static void Schedule()
        {
            EngineLoop.Schedule(LoopStage.PreLateUpdate, () =>
            {
                foreach (NavMeshAgent agent in FindObjectsOfType<NavMeshAgent>())
                {
                    agent.Step(Time.deltaTime);
                }
                return true;
            });
        }

        public Vector3 destination { get; set; }
        public float speed { get; set; } = 3.5f;
        /// <summary>
        /// angularSpeed, acceleration, radius and height start at 0 here, where a new Unity agent
        /// has 120, 8, 0.5 and 2; Step never reads them.
        /// </summary>
        public float angularSpeed { get; set; }
        public float acceleration { get; set; }
        public float stoppingDistance { get; set; }
        public float radius { get; set; }
        public float height { get; set; }
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        /// <summary>
        /// updateRotation is never read, so the agent never turns toward where it moves, unlike
        /// Unity's.
        /// </summary>
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 nextPosition { get; set; }
        public float remainingDistance => hasPath ? OnPlane(destination - transform.position).magnitude : 0f;
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public bool isOnNavMesh => isActiveAndEnabled;

        static Vector3 OnPlane(Vector3 offset) => new Vector3(offset.x, 0f, offset.z);

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = isOnNavMesh;
            return hasPath;
        }

        public bool Warp(Vector3 newPosition)
        {
            if (!isOnNavMesh)
            {
                return false;
            }
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void Move(Vector3 offset)
        {
            if (isOnNavMesh && updatePosition)
            {
                transform.position += OnPlane(offset);
            }
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        void Step(float deltaTime)
        {
            if (!isOnNavMesh || isStopped)
            {
                return;
            }
            if (hasPath)
            {
                Vector3 remaining = OnPlane(destination - transform.position);
                float left = Math.Max(0f, remaining.magnitude - stoppingDistance);
                float step = Math.Min(left, speed * deltaTime);
                hasPath = left > step;
                velocity = hasPath ? remaining.normalized * speed : Vector3.zero;
                Move(remaining.normalized * step);
                return;
            }
            Move(velocity * deltaTime);
        }
    }
}
