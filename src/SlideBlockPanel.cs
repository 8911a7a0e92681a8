/*
 * Marks a stop position for sliding blocks and the directions they may slide afterwards, and draws
 * those directions in the editor.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class SlideBlockPanel : MonoBehaviour
    {
        [SerializeField] private SlideBlockDirection movableDirection;
        [SerializeField] private BoxCollider trigger;

        public SlideBlockDirection MovableDirection => movableDirection;
        public Vector3 Position => transform.position;

        private void OnDrawGizmos()
        {
            var prev = Gizmos.color;
            var boxColor = Color.red;
            var lineColor = Color.blue;
            var lineLength = 5f;
            var radius = 0.4f;

            // The origin adds the trigger center to the world position without applying rotation
            // or scale.
            var origin = transform.position + trigger.center;

            // ブロックの移動可能方向判定
            Gizmos.color = lineColor;
            // Each allowed direction gets a 5-unit blue line ending in a sphere; the red cube
            // afterwards shows the trigger size.
            if (movableDirection.HasFlag(SlideBlockDirection.Right))
            {
                var dir = origin + lineLength * Vector3.right;
                Gizmos.DrawLine(origin, dir);
                Gizmos.DrawSphere(dir, radius);
            }

            if (movableDirection.HasFlag(SlideBlockDirection.Left))
            {
                var dir = origin + lineLength * Vector3.left;
                Gizmos.DrawLine(origin, dir);
                Gizmos.DrawSphere(dir, radius);
            }

            if (movableDirection.HasFlag(SlideBlockDirection.Forward))
            {
                var dir = origin + lineLength * Vector3.forward;
                Gizmos.DrawLine(origin, dir);
                Gizmos.DrawSphere(dir, radius);
            }

            if (movableDirection.HasFlag(SlideBlockDirection.Back))
            {
                var dir = origin + lineLength * Vector3.back;
                Gizmos.DrawLine(origin, dir);
                Gizmos.DrawSphere(dir, radius);
            }

            Gizmos.color = boxColor;
            Gizmos.DrawCube(origin, trigger.size);

            // Restores the gizmo colour so other gizmos draw unchanged.
            Gizmos.color = prev;
        }
    }
}
