/*
 * Builds stone paths from a PathCreation bezier path. Simulate samples it at fixed steps, lifts
 * each sample by the sphere radius, pushes it out of ground colliders, then recomputes cumulative
 * distances along the adjusted points. FitPathToGround edits the bezier points themselves,
 * snapping each onto ground found by a downward ray.
 */
using System.Collections.Generic;
using PathCreation;
using UnityEngine;

namespace Gardador.SBW
{
    public class RollingStonePathCreator : MonoBehaviour
    {
        [SerializeField] private PathCreator pathCreator;
        [SerializeField] private LayerMask groundDetectMask;

        [SerializeField] private float rayStartHeight = 10f;
        [SerializeField] private float rayDistance = 30f;
        [SerializeField] private float simulateStepDistance = 0.5f;

        // 岩石の移動経路をシュミレーションする
        public RollingStonePath Simulate(float sphereRadius)
        {
            var wayPoints = new List<PathWayPoint>();
            var path = pathCreator.path;
            var distance = 0f;

            // 座標取得
            while (true)
            {
                // Stop clamps samples past the end to the endpoint: length 1.2 and step 0.5 give
                // distances 0, 0.5, 1.0 and 1.5, the last lying on the endpoint.
                var point = path.GetPointAtDistance(distance, EndOfPathInstruction.Stop);
                var wayPoint = new PathWayPoint();
                wayPoint.SetPoint(point);
                wayPoint.SetDistance(distance);
                wayPoints.Add(wayPoint);
                if (path.length <= distance)
                {
                    break;
                }

                distance += simulateStepDistance;
            }

            // 座標補正
            var upDirection = Vector3.up;
            var overlapThreshold = 0.01f;
            // The collider only supplies the sphere shape, since ComputePenetration takes the pose
            // as arguments; DestroyImmediate removes it in edit mode too.
            var tempSphere = new GameObject("SphereForSimulate");
            var sphereCollider = tempSphere.AddComponent<SphereCollider>();
            sphereCollider.radius = sphereRadius;
            foreach (var wayPoint in wayPoints)
            {
                var point = wayPoint.Point + upDirection * sphereRadius;
                var overlaps = Physics.OverlapSphere(point, sphereRadius, groundDetectMask, QueryTriggerInteraction.Ignore);
                var adjustedPos = Vector3.zero;
                foreach (var c in overlaps)
                {
                    // Each overlap is tested at the position already corrected by earlier ones,
                    // and the push adds 0.01 past the depth so the sphere ends just clear.
                    var detected = Physics.ComputePenetration(sphereCollider, point + adjustedPos, Quaternion.identity, c, c.transform.position, c.transform.rotation,
                        out var dir, out var dist);
                    if (detected)
                    {
                        adjustedPos += dir * (dist + overlapThreshold); // 調整
                    }
                }

                wayPoint.SetPoint(point + adjustedPos);
            }

            DestroyImmediate(tempSphere);

            var totalDistance = 0f;
            // Sampling distances are replaced by real lengths along the adjusted points; the first
            // keeps 0.
            for (var i = 1; i < wayPoints.Count; i++)
            {
                // 総距離取得
                var diff = wayPoints[i].Point - wayPoints[i - 1].Point;
                var diffDistance = diff.magnitude;
                totalDistance += diffDistance;
                wayPoints[i].SetDistance(totalDistance);
            }

            return new RollingStonePath(wayPoints, totalDistance);
        }

        // 各ポイントの地面までの距離を計測し、その位置にポイントを移動
        // WARNING:元に戻せないので、コンポーネントをコピペして破棄して使ってくだされ
        public void FitPathToGround()
        {
            var path = pathCreator.bezierPath;
            // NumPoints covers every bezier point, control handles included; points with no hit
            // keep their position.
            for (var i = 0; i < path.NumPoints; i++)
            {
                var p = pathCreator.transform.TransformPoint(path.GetPoint(i));
                // The ray starts at world height rayStartHeight whatever the point's height, so 10
                // and 30 find ground between y = 10 and y = -20.
                p.y = rayStartHeight;
                var ray = new Ray(p, Vector3.down);
                var dist = Physics.Raycast(ray, out var hit, rayDistance, groundDetectMask, QueryTriggerInteraction.Ignore);
                if (dist)
                {
                    path.SetPoint(i, pathCreator.transform.InverseTransformPoint(hit.point));
                }
            }
        }
    }
}
