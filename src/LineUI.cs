/*
 * Draws a polyline through the given screen positions as a UI mesh strip twice as wide as
 * thickness. At each inner corner it adds roundCount pairs of vertices swept between the two
 * segment angles, so turns look rounded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Gardador.SBW
{
    [RequireComponent(typeof(CanvasRenderer), typeof(RectTransform))]
    public class LineUI : MaskableGraphic
    {
        [SerializeField] float thickness = 1;
        [SerializeField] int roundCount;
        [SerializeField] List<Vector2> screenPositions = new List<Vector2>();

        public void SetLine(List<Vector2> screenPositions)
        {
            // The list is kept by reference, and the mesh is rebuilt on the next canvas update;
            // later edits to the same list need another SetLine call to show.
            this.screenPositions = screenPositions;
            SetVerticesDirty();
        }
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            DrawLine(vh);
        }

        void DrawLine(VertexHelper vh)
        {
            UIVertex vert = UIVertex.simpleVert;
            vert.color = color;

            // Fewer than two points gives an empty mesh, because the vertex helper was already
            // cleared.
            if (screenPositions.Count < 2) return;

            float prevAngle = 0;
            for (var i = 1; i < screenPositions.Count; i++)
            {
                var v1 = screenPositions[i - 1];
                var v2 = screenPositions[i];
                var dt = v2 - v1;
                var angle = Vector2.SignedAngle(Vector2.right, dt);
                // 2点目以降は前の角度から補間した頂点を継ぎ足して丸みを加える
                if (i > 1)
                {
                    // Example: a segment at 0° followed by one at 90° with roundCount 3 gives a
                    // step of 30°, adding vertex pairs at 0°, 30° and 60° around the shared corner
                    // v1.
                    var lerpRange = Mathf.DeltaAngle(prevAngle, angle) / roundCount;
                    for (int j = 0; j < roundCount; j++)
                    {
                        float lerpAngle = prevAngle + lerpRange * j;
                        var lerpNormal = (Vector2)(Quaternion.Euler(0, 0, lerpAngle) * Vector3.up * (thickness));
                        vert.position = v1 - lerpNormal;
                        vh.AddVert(vert);

                        vert.position = v1 + lerpNormal;
                        vh.AddVert(vert);
                    }
                }
                prevAngle = angle;

                // Rotating up by the segment angle gives a perpendicular of length thickness; for
                // a segment pointing right it is (0, thickness).
                var normal = (Vector2)(Quaternion.Euler(0, 0, angle) * Vector3.up * (thickness));

                vert.position = v1 - normal;
                vh.AddVert(vert);
                vert.position = v1 + normal;
                vh.AddVert(vert);
                vert.position = v2 - normal;
                vh.AddVert(vert);
                vert.position = v2 + normal;
                vh.AddVert(vert);
            }

            // Each consecutive pair of vertex pairs becomes a quad, which fills each segment and
            // also bridges segments through the corner vertices. This depends on vertices always
            // being added as minus/plus pairs.
            for (var i = 0; i < vh.currentVertCount - 2; i += 2)
            {
                var n = i;
                vh.AddTriangle(n, n + 1, n + 3);
                vh.AddTriangle(n + 3, n + 2, n);
            }
        }
    }
}
