/*
 * Probes around a rigidbody with capsule casts shaped like its CapsuleCollider and with plain
 * downward raycasts. FixedUpdate treats the body as grounded only when a very short downward ray
 * hits, and when it is not grounded, at rest and above a surface found by a downward sweep, it
 * pushes the body sideways along that surface. A forward sweep is drawn as a debug line, and
 * OnDrawGizmos marks the hits of the same probes in the scene view. Both paths go through
 * SweepTest, which needs capsuleCollider assigned.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class CapsuleColliderSweepTester : MonoBehaviour
    {
        [SerializeField]
        private LayerMask layerMask;
        [SerializeField]
        private Rigidbody rb;
        [SerializeField]
        private CapsuleCollider capsuleCollider;

        void OnDrawGizmos()
        {
            if (capsuleCollider == null)
            {
                return;
            }

            if (SweepTest(this.transform.position, Vector3.down, out var hit, 1f, layerMask))
            {
                Debug.DrawLine(hit.point, hit.point + hit.normal * 0.5f, Color.red);
                Gizmos.DrawSphere(hit.point, 0.1f);
            }

            if (SweepTest(this.transform.position, this.transform.forward, out var hit2, 1f, layerMask))
            {
                Debug.DrawLine(hit2.point, hit2.point + hit2.normal * 0.5f, Color.green);
                Gizmos.DrawSphere(hit2.point, 0.1f);
            }

            if (Physics.Raycast(this.transform.position, Vector3.down, out var hit3, 1f, layerMask))
            {
                Gizmos.DrawSphere(hit3.point, 0.1f);
            }
        }

        void FixedUpdate()
        {
            // Not grounded means the ray found no surface above the transform position; the push
            // also needs a speed under 0.001, since the squared speed is compared with 0.000001.
            if (!RaycastGrounded())
            {
                //地面付近で静止してる時は常に強制的に力を加える
                //これを行わないと地面の傾斜で滑ってしまう
                if (rb.velocity.sqrMagnitude < 0.000001f && SweepTest(rb.position, Vector3.down, out var hit, 1f, layerMask))
                {
                    // Only the horizontal part of the surface normal is kept and normalized, so
                    // the push has size 1 whatever the slope; on flat ground the flattened normal
                    // is zero and no push results.
                    Vector3 normal = hit.normal;
                    normal.y = 0;
                    rb.AddForceAtPosition(normal.normalized, hit.point, ForceMode.Acceleration);
                }
            }

            Vector3 pos = this.transform.position;
            pos.y += 0.01f;//少し上から飛ばす
            if (SweepTest(pos, this.transform.forward, out var hit2, 1f, layerMask))
            {
                //前にスライドする距離が減る
                Debug.DrawLine(pos, pos + this.transform.forward * hit2.distance, Color.red);
            }
        }

        /// <summary>
        /// The ray starts 0.01 above the position, so a hit closer than 0.01 means the surface lies
        /// above the transform position; a surface exactly at it is 0.01 away and does not count.
        /// </summary>
        private bool RaycastGrounded()
        {
            Vector3 pos = this.transform.position;
            pos.y += 0.01f;//少し上から飛ばす
            if (Physics.Raycast(pos, Vector3.down, out var hit, 1f, layerMask)
            && hit.distance < 0.01)
            {
                return true;
            }

            return false;
        }

        public bool SweepTest(Vector3 currentPosition, Vector3 dir, out RaycastHit hit, float distance, LayerMask layerMask)
        {
            // The capsule sits at the given position plus the collider center and its transform's
            // local position, and its end spheres are offset along world Y only; for height 2 and
            // radius 0.5 they sit 0.5 above and below that center.
            var capsuleCenter = currentPosition + capsuleCollider.center + capsuleCollider.transform.localPosition;
            var capsuleTopAndBottom = capsuleCollider.height / 2 - capsuleCollider.radius;

            var capsuleTop = capsuleCenter + new Vector3(0, capsuleTopAndBottom, 0);
            var capsuleBottom = capsuleCenter + new Vector3(0, -capsuleTopAndBottom, 0);

            return Physics.CapsuleCast(
                p1: capsuleTop,
                p2: capsuleBottom,
                radius: capsuleCollider.radius,
                direction: dir,
                hitInfo: out hit,
                maxDistance: distance,
                layerMask: layerMask
            );
        }
    }
}
