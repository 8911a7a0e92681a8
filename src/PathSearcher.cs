/*
 * Requests paths from the Seeker on the same object and republishes finished paths through one
 * observable. SearchPath builds a fresh start-to-end path, sets the waiting flag and starts the
 * request after cancelling the current one. The Seeker's callback, registered in Start and removed
 * in OnDestroy, clears the flag and emits the path. Subscribers receive the raw result, including
 * paths that ended in error.
 */
using Pathfinding;
using System;
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// NavMeshPathによるパスを検索する
    /// </summary>
    public class PathSearcher : MonoBehaviour
    {
        /// <summary>
        /// パス検索後に呼び出される
        /// </summary>
        private Subject<Path> onSearchComplete = new Subject<Path>();

        // キャッシュ
        private Seeker seeker;

        /// <summary>
        /// パス検索完了イベント
        /// </summary>
        public IObservable<Path> OnSearchComplete()
        {
            return this.onSearchComplete;
        }

        /// <summary>
        /// パス検索中
        /// </summary>
        private bool waitingForPathCalculation;

        /// <summary>
        /// パス検索中
        /// </summary>
        public bool WaitingForPathCalculation {
            get { return waitingForPathCalculation; }
        }

        private void Awake()
        {
            // The Seeker must be on the same GameObject; Start and OnDestroy use this cached
            // reference.
            seeker = GetComponent<Seeker>();
        }

        private void Start()
        {
            // パスコールバックの登録
            seeker.pathCallback += PathCallback;
        }

        private void OnDestroy()
        {
            // パスコールバックの解放
            seeker.pathCallback -= PathCallback;
        }

        /// <summary>
        /// 新しいパスをNavMeshPathとして検索する
        /// </summary>
        public void SearchPath(Vector3 start, Vector3 end)
        {
            // ABPath.Construct returns a path in the Created state, so calls from here always take
            // the first branch of SetPath.
            ABPath path = ABPath.Construct(start, end);
            SetPath(path);
        }

        /// <summary>
        /// パス情報を設定
        /// </summary>
        private void SetPath(Path path)
        {
            if (path == null)
            {
                // Sending null for a path should simply cancel the current path (if any).
                CancelCurrentPathRequest();
                return;
            }

            // Created means the path has not been computed yet. The flag is raised and the
            // Seeker's current request cancelled before starting, and the result arrives later
            // through PathCallback.
            if (path.PipelineState == PathState.Created)
            {
                waitingForPathCalculation = true;
                seeker.CancelCurrentPathRequest(true);
                // Make sure we receive callbacks when the path has been calculated
                seeker.StartPath(path);
            }
            else if (path.PipelineState == PathState.Returned)
            {
                // Returned means a finished path handed in from outside, and it is emitted
                // directly after cancelling any other request. If it is the Seeker's own current
                // path, PathCallback has already emitted it, so passing it again is rejected.
                if (seeker.GetCurrentPath() != path)
                {
                    seeker.CancelCurrentPathRequest(true);
                } else {
                    throw new ArgumentException("If you calculate the path using seeker.StartPath then this script will pick up the calculated path anyway as it listens for all paths the Seeker finishes calculating. You should not call SetPath in that case.");
                }
                this.onSearchComplete.OnNext(path);
            }
            else
            {
                // A path whose calculation has started but not finished cannot be adopted.
                throw new ArgumentException("You must call the SetPath method with a path that either has been completely calculated or one whose path calculation has not been started at all. It looks like the path calculation for the path you tried to use has been started, but is not yet finished.");
            }
        }

        private void PathCallback(Path path)
        {
            // Runs for every path the Seeker finishes, not only those started through SearchPath.
            waitingForPathCalculation = false;
            this.onSearchComplete.OnNext(path);
        }

        private void CancelCurrentPathRequest()
        {
            waitingForPathCalculation = false;

            // In case the Seeker component is removed while we are recalculting a path
            if (seeker != null) {
                seeker.CancelCurrentPathRequest(true);
            }
        }
    }
}
