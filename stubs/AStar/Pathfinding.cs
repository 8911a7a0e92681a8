// Stand-in for A* Pathfinding's core: no graph is scanned, so every point is its own nearest point and a path is the straight segment from start to end, returned on the next frame.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public class AstarPath : MonoBehaviour
{
    private static AstarPath instance;

    public static AstarPath active => instance != null ? instance : null;

    public Pathfinding.AstarData data = new Pathfinding.AstarData();

    private void Awake()
    {
        instance = this;
    }

    // Nothing to scan: the stand-in knows no walkable surface.
    public void Scan()
    {
    }

    public Pathfinding.NNInfo GetNearest(Vector3 position) => GetNearest(position, null);

    public Pathfinding.NNInfo GetNearest(Vector3 position, Pathfinding.NNConstraint constraint)
    {
        return new Pathfinding.NNInfo { position = position };
    }
}

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public enum PathState
    {
        Created,
        Processing,
        Returned
    }

    // One recast graph, holding the settings written to it; it is never scanned.
    public class AstarData
    {
        public RecastGraph recastGraph = new RecastGraph();
    }

    public class RecastGraph
    {
        public LayerMask mask = -1;
        public Vector3 forcedBoundsCenter;
        public Vector3 forcedBoundsSize;
    }

    public class NNConstraint
    {
        public int tags = -1;
        public int graphMask = -1;
        public bool distanceXZ;
    }

    public struct NNInfo
    {
        public GraphNode node;
        public Vector3 position;
    }

    public struct Int3
    {
        public int x;
        public int y;
        public int z;

        public static explicit operator Vector3(Int3 point) => new Vector3(point.x, point.y, point.z) * 0.001f;
    }

    public abstract class GraphNode
    {
        public Int3 position;
    }

    public abstract class MeshNode : GraphNode
    {
        public abstract bool ContainsPoint(Vector3 point);
    }

    public class Path
    {
        internal OnPathDelegate callback;

        public List<Vector3> vectorPath = new List<Vector3>();
        public bool error;

        public PathState PipelineState { get; internal set; }

        // Paths are not pooled here, so claiming and releasing keep nothing.
        public void Claim(object owner)
        {
        }

        public void Release(object owner)
        {
        }

        internal virtual void Calculate()
        {
        }
    }

    public class ABPath : Path
    {
        public Vector3 startPoint;
        public Vector3 endPoint;

        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            return new ABPath { startPoint = start, endPoint = end, callback = callback };
        }

        internal override void Calculate()
        {
            vectorPath.Clear();
            vectorPath.Add(startPoint);
            vectorPath.Add(endPoint);
        }
    }

    public class Seeker : MonoBehaviour
    {
        private Path currentPath;

        public int traversableTags = -1;
        public int graphMask = -1;
        public OnPathDelegate pathCallback;

        public Path GetCurrentPath() => currentPath;

        // A request still pending is cancelled; the new path returns at the next Update stage, to its own callback, then pathCallback.
        public Path StartPath(Path p, OnPathDelegate callback = null)
        {
            CancelCurrentPathRequest();
            currentPath = p;
            p.PipelineState = PathState.Processing;
            if (callback != null)
            {
                p.callback += callback;
            }
            EngineLoop.Schedule(LoopStage.Update, () =>
            {
                if (this != null && currentPath == p && p.PipelineState == PathState.Processing)
                {
                    p.Calculate();
                    p.PipelineState = PathState.Returned;
                    p.callback?.Invoke(p);
                    pathCallback?.Invoke(p);
                }
                return false;
            });
            return p;
        }

        public void CancelCurrentPathRequest(bool pool = true)
        {
            if (currentPath != null && currentPath.PipelineState == PathState.Processing)
            {
                currentPath.error = true;
                currentPath.PipelineState = PathState.Returned;
            }
        }
    }
}
