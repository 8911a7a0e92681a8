// Stand-in for A* Pathfinding's RichAI and rich path: the path is one straight part from start to end, and the agent moves along it at maxSpeed on the engine loop.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class RichPathPart
    {
    }

    public class RichFunnel : RichPathPart
    {
        public Vector3 exactStart;
        public Vector3 exactEnd;

        // The only corner ahead on a straight part is its end.
        public void Update(Vector3 position, List<Vector3> buffer, int numCorners, out bool lastCorner, out bool requiresRepath)
        {
            buffer.Add(exactEnd);
            lastCorner = true;
            requiresRepath = false;
        }
    }

    public class RichPath
    {
        private readonly List<RichPathPart> parts = new List<RichPathPart>();
        private int currentPart;

        public bool IsLastPart => currentPart >= parts.Count - 1;

        public bool CompletedAllParts => currentPart >= parts.Count;

        public void Initialize(Seeker seeker, Path path, bool mergePartEndpoints, bool simplificationMode)
        {
            // The seeker and both flags are ignored, and no parts are built from the path's nodes
            // as the real RichPath does; a path with no points leaves no parts, so
            // CompletedAllParts is true at once.
            parts.Clear();
            currentPart = 0;
            if (path.vectorPath.Count > 0)
            {
                parts.Add(new RichFunnel { exactStart = path.vectorPath[0], exactEnd = path.vectorPath[path.vectorPath.Count - 1] });
            }
        }

        public RichPathPart GetCurrentPart() => currentPart < parts.Count ? parts[currentPart] : null;

        public void NextPart() => currentPart++;
    }

    public class RichAI : MonoBehaviour
    {
        private Path path;
        private Vector3 searchedDestination = Vector3.positiveInfinity;

        public float maxSpeed = 1f;
        public float rotationSpeed = 360f;
        public float endReachedDistance = 0.2f;
        public bool canMove = true;
        public bool canSearch = true;
        public bool isStopped;
        public LayerMask groundMask = -1;
        public Vector3 destination = Vector3.positiveInfinity;

        public Vector3 position => transform.position;

        public Vector3 velocity { get; private set; }

        public bool pathPending { get; private set; }

        public bool hasPath => path != null && !path.error && path.vectorPath.Count > 0;

        // A straight path has one part, so the agent always heads for that part's end.
        public bool approachingPartEndpoint => hasPath;

        public bool reachedDestination => !pathPending && (destination - position).sqrMagnitude <= endReachedDistance * endReachedDistance;

        public Vector3 desiredVelocity
        {
            get
            {
                if (!hasPath || isStopped)
                {
                    return Vector3.zero;
                }
                Vector3 toEnd = End - position;
                return toEnd.sqrMagnitude > 0.000001f ? toEnd.normalized * maxSpeed : Vector3.zero;
            }
        }

        private Vector3 End => path.vectorPath[path.vectorPath.Count - 1];

        private Seeker Seeker
        {
            get
            {
                // When the object has no Seeker, one is added on first use, whereas the real AI
                // requires the component to be there.
                Seeker seeker = GetComponent<Seeker>();
                return seeker != null ? seeker : gameObject.AddComponent<Seeker>();
            }
        }

        public void SearchPath()
        {
            if (float.IsPositiveInfinity(destination.x))
            {
                return;
            }
            searchedDestination = destination;
            SetPath(ABPath.Construct(position, destination));
        }

        public void SetPath(Path path)
        {
            if (path == null)
            {
                Seeker.CancelCurrentPathRequest();
                pathPending = false;
                this.path = null;
            }
            else if (path.PipelineState == PathState.Created)
            {
                pathPending = true;
                Seeker.StartPath(path, OnPathComplete);
            }
            else
            {
                OnPathComplete(path);
            }
        }

        public void GetRemainingPath(List<Vector3> buffer, out bool stale)
        {
            buffer.Clear();
            buffer.Add(position);
            if (hasPath)
            {
                buffer.Add(End);
            }
            stale = !hasPath || pathPending;
        }

        // Moves toward the path's end without passing it, turning toward the direction of travel at rotationSpeed.
        public void MovementUpdate(float deltaTime, out Vector3 nextPosition, out Quaternion nextRotation)
        {
            // Velocity jumps straight to the desired value with no acceleration, gravity or
            // slowdown near the end, unlike the real RichAI; groundMask is never read.
            velocity = desiredVelocity;
            nextPosition = position;
            nextRotation = transform.rotation;
            if (velocity == Vector3.zero)
            {
                return;
            }
            Vector3 toEnd = End - position;
            nextPosition = velocity.magnitude * deltaTime >= toEnd.magnitude ? End : position + velocity * deltaTime;
            Vector3 flat = new Vector3(velocity.x, 0f, velocity.z);
            if (flat.sqrMagnitude > 0.000001f)
            {
                nextRotation = Quaternion.RotateTowards(nextRotation, Quaternion.LookRotation(flat), rotationSpeed * deltaTime);
            }
        }

        public void FinalizeMovement(Vector3 nextPosition, Quaternion nextRotation)
        {
            transform.SetPositionAndRotation(nextPosition, nextRotation);
        }

        private void OnPathComplete(Path p)
        {
            pathPending = false;
            if (!p.error)
            {
                path = p;
            }
        }

        // Searches again when the destination changes, and moves each frame while canMove.
        private void Update()
        {
            if (canSearch && !pathPending && destination != searchedDestination)
            {
                SearchPath();
            }
            if (canMove)
            {
                MovementUpdate(Time.deltaTime, out Vector3 nextPosition, out Quaternion nextRotation);
                FinalizeMovement(nextPosition, nextRotation);
            }
        }
    }
}
