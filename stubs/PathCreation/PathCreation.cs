// Stand-in for the Bezier Path Creator: the path runs straight between its points (no bezier curving), and the vertex path measures and samples that polyline.
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    public enum EndOfPathInstruction
    {
        Loop,
        Reverse,
        Stop
    }

    [System.Serializable]
    public class BezierPath
    {
        private readonly List<Vector3> points;

        /// <summary>
        /// Points are kept exactly as given, so NumPoints is the count passed in and GetPoint(i)
        /// returns the i-th point, whereas the Bezier Path Creator inserts control points between
        /// anchors, so its count and indices differ.
        /// </summary>
        public BezierPath(IEnumerable<Vector3> points)
        {
            this.points = new List<Vector3>(points);
        }

        public int NumPoints => points.Count;

        public Vector3 GetPoint(int index) => points[index];

        public void SetPoint(int index, Vector3 point) => points[index] = point;
    }

    public class VertexPath
    {
        private readonly Vector3[] points;
        private readonly float[] distances;

        // Stand-in only: the world-space points the path passes through, in order.
        public VertexPath(Vector3[] points)
        {
            this.points = points;
            distances = new float[points.Length];
            for (int index = 1; index < points.Length; index++)
            {
                distances[index] = distances[index - 1] + Vector3.Distance(points[index - 1], points[index]);
            }
        }

        public float length => points.Length > 0 ? distances[points.Length - 1] : 0f;

        public Vector3 GetPointAtDistance(float distance, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            if (points.Length == 0)
            {
                return Vector3.zero;
            }
            float total = length;
            if (total <= 0f)
            {
                return points[0];
            }
            switch (endOfPathInstruction)
            {
                case EndOfPathInstruction.Loop:
                    distance = Mathf.Repeat(distance, total);
                    break;
                case EndOfPathInstruction.Reverse:
                    distance = Mathf.PingPong(distance, total);
                    break;
                default:
                    distance = Mathf.Clamp(distance, 0f, total);
                    break;
            }
            int segment = 1;
            while (segment < points.Length - 1 && distances[segment] < distance)
            {
                segment++;
            }
            float segmentLength = distances[segment] - distances[segment - 1];
            float t = segmentLength > 0f ? (distance - distances[segment - 1]) / segmentLength : 0f;
            return Vector3.Lerp(points[segment - 1], points[segment], t);
        }
    }

    public class PathCreator : MonoBehaviour
    {
        // Points in the creator's local space.
        public BezierPath bezierPath = new BezierPath(new Vector3[0]);

        // Built from the points, in world space, each time it is asked for.
        public VertexPath path
        {
            get
            {
                Vector3[] points = new Vector3[bezierPath.NumPoints];
                for (int index = 0; index < points.Length; index++)
                {
                    points[index] = transform.TransformPoint(bezierPath.GetPoint(index));
                }
                return new VertexPath(points);
            }
        }
    }
}
