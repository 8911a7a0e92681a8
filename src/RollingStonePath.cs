/*
 * Stores a stone path as waypoints with cumulative distances plus a total length, and turns a
 * travelled distance into a position by linear interpolation between the two waypoints around it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gardador.SBW
{
    [System.Serializable]
    public class PathWayPoint
    {
        [SerializeField] private Vector3 point;
        /// <summary>
        /// Cumulative distance from the first waypoint; the lookup needs these in ascending order.
        /// </summary>
        [SerializeField] private float distance;

        public Vector3 Point => point;
        public float Distance => distance;

        public void SetPoint(Vector3 p)
        {
            point = p;
        }

        public void SetDistance(float d)
        {
            distance = d;
        }
    }

    [System.Serializable]
    public class RollingStonePath
    {
        [SerializeField] private List<PathWayPoint> wayPoints = new();

        [SerializeField] private float wayPointsDistance;

        public List<PathWayPoint> WayPoints => wayPoints;

        public float WayPointsDistance => wayPointsDistance;

        public RollingStonePath(List<PathWayPoint> wayPoints, float wayPointsDistance)
        {
            this.wayPoints = wayPoints;
            this.wayPointsDistance = wayPointsDistance;
        }

        public Vector3 GetWayPointFromDistance(float distance)
        {
            // Dividing here and multiplying back in GetWayPoint clamps any distance into [0,
            // total].
            return GetWayPoint(distance / wayPointsDistance);
        }
        public Vector3 GetWayPoint(float t)
        {
            var distance = wayPointsDistance * Mathf.Clamp(t, 0f, 1f);

            // Finds the first waypoint beyond the target and lerps from the one before: distances
            // 0, 2, 5 and target 3 give t = (3 - 2) / 3 ≈ 0.33 on the second segment.
            for (var i = 1; i < wayPoints.Count; i++)
            {
                var p = wayPoints[i];
                if (p.Distance <= distance)
                {
                    continue;
                }

                var targetRange = p.Distance - wayPoints[i - 1].Distance;
                var stepT = (distance - wayPoints[i - 1].Distance) / targetRange;

                var diff = wayPoints[i].Point - wayPoints[i - 1].Point;
                return wayPoints[i - 1].Point + diff * stepT;
            }

            // Reached when the target is at or past the last waypoint's distance; an empty list
            // yields Vector3.zero.
            return wayPoints.LastOrDefault()?.Point ?? Vector3.zero;
        }
    }
}
