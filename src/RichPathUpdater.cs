using Pathfinding;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// RichPathでパスを更新する
    /// </summary>
    public class RichPathUpdater : MonoBehaviour
    {
        [SerializeField]
        public float endReachedDistance = 0.1f;

        /// <summary>
        /// 経路を整形する
        /// </summary>
        [SerializeField]
        public bool funnelSimplification;

        private Seeker seeker;
        private PathSearcher pathSearcher;

        /// <summary>
        /// パス検索中
        /// </summary>
        private bool waitingForPathCalculation;

        public bool WaitingForPathCalculation {
            get { return waitingForPathCalculation; }
        }

        /// <summary>
        /// Both distances stay infinite until a path has been traced, so arrival checks fail before
        /// then.
        /// </summary>
        public float DistanceToSteeringTarget { get; private set; } = float.PositiveInfinity;
        public float DistanceToEndOfPath { get; private set; } = float.PositiveInfinity;


        private readonly RichPath richPath = new RichPath();
        private readonly List<Vector3> nextCorners = new List<Vector3>();

        private bool lastCorner;

        private Vector3 endPosition;

        /// <summary>
        /// PathSearcherでパスを検索する
        /// </summary>
        public void SearchPath(Vector3 start, Vector3 end)
        {
            waitingForPathCalculation = true;
            // The end is stored so a search the funnel asks for can reuse the same destination.
            endPosition = end;
            pathSearcher.SearchPath(start, end);
        }

        /// <summary>
        /// 検索のオフセットを現在座標として、目的となる座標を更新する
        /// </summary>
        public Vector3 UpdateTargetPosition(Vector3 currentPosition)
        {
            RichFunnel current = GetCurrentPart();

            // With no path yet, the current position is returned as the target, so the agent
            // steers nowhere.
            if (current == null) return currentPosition;

            nextCorners.Clear();

            // Up to two upcoming corners are collected; a replan request is ignored while a search
            // is still pending.
            current.Update(currentPosition, nextCorners, 2, out lastCorner, out var requestoreSearch);
            if (requestoreSearch && !waitingForPathCalculation) {
                SearchPath(currentPosition, endPosition);
            }

            // Target point
            var targetPoint = nextCorners[0];
            DistanceToSteeringTarget = (targetPoint - currentPosition).magnitude;

            // Check if we have reached the target
            // and then move to the first point on the path.
            // The condition has been changed to ensure that if no steering target (can't find one, because it is too close to the start or something)
            // then we tell the AI that we are not moving
            if (DistanceToSteeringTarget < endReachedDistance && nextCorners.Count >= 2)
            {
                targetPoint = nextCorners[1];
                DistanceToSteeringTarget = (targetPoint - currentPosition).magnitude;
            }

            // Distance to the steering point plus the straight line from it to this part's exact
            // end.
            DistanceToEndOfPath = DistanceToSteeringTarget + Vector3.Distance(targetPoint, current.exactEnd);

            if (approachingPartEndpoint && DistanceToSteeringTarget <= endReachedDistance)
            {
                // Trace the next part, but if it is the last part, we don't want to break yet, we want to trace all the way to the exact end point

                NextPart();
            }
            return targetPoint;
        }

        /// <summary>
        /// 現在のパスを取得する
        /// </summary>
        public RichFunnel GetCurrentPart()
        {
            return richPath.GetCurrentPart() as RichFunnel;
        }

        /// <summary>
        /// 目的のパス終着点に到達しているかどうか
        /// </summary>
        public bool ReachedEndOfPath {
            get {
                return approachingPathEndpoint && DistanceToSteeringTarget < endReachedDistance;
            }
        }

        /// <summary>
        /// 現在のパスの終着点付近
        /// </summary>
        public bool approachingPartEndpoint {
            get {
                return lastCorner && nextCorners.Count == 1;
            }
        }

        /// <summary>
        /// パス検索の終着点付近
        /// </summary>
        public bool approachingPathEndpoint {
            get {
                return approachingPartEndpoint && richPath.IsLastPart;
            }
        }

        /// <summary>
        /// 次のパスに移動
        /// </summary>
        protected void NextPart()
        {
            // Does nothing once every part is done; lastCorner is reset only when more parts
            // follow.
            if (richPath.CompletedAllParts) return;

            if (!richPath.IsLastPart) lastCorner = false;
            richPath.NextPart();
        }

        private void Awake()
        {
            seeker = GetComponent<Seeker>();
            pathSearcher = GetComponent<PathSearcher>();
        }

        private void Start()
        {
            pathSearcher.OnSearchComplete()
                .Subscribe(path => OnSearchComplete(path))
                .AddTo(this);
        }


        private void OnSearchComplete(Path path)
        {
            waitingForPathCalculation = false;
            // Claimed so the pathfinding pool does not recycle the path while RichPath reads it;
            // released on both exits.
            path.Claim(this);

            // A failed path leaves the previous RichPath in place.
            if (path.error)
            {
                path.Release(this);
                return;
            }

            lastCorner = false;
            DistanceToSteeringTarget = float.PositiveInfinity;
            DistanceToEndOfPath = float.PositiveInfinity;


            // The path is released after Initialize, so RichPath must copy what it needs from it.
            richPath.Initialize(seeker, path, true, funnelSimplification);

            // Release the path
            path.Release(this);
        }
    }
}
