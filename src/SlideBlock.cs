/*
 * A block that slides along one axis when kicked and stops at a panel, another block or a player
 * ahead. Kick picks the world axis most aligned with the force and moves only if movableDirection
 * allows it; FixedUpdate drives the rigidbody until it nears a panel picked up by the trigger,
 * then snaps there and takes the panel's directions. While moving, damageable objects in its
 * trigger are pushed sideways.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Gardador.SBW
{
    public class SlideBlock : MonoBehaviour, IKickable, IFieldObject
    {
        [SerializeField] private float moveSpeed;
        [SerializeField] private KnockbackForce knockbackForce;
        [SerializeField] private Rigidbody body;
        [SerializeField] private GameObject slideEffectPrefab;
        [SerializeField] private SlideBlockDirection movableDirection;
        [SerializeField, SoundGroup] private string hitSE = "";
        [SerializeField, SoundGroup] private string slideSE = "";

        // 移動中
        [SerializeField] private Vector3 moveDirection;

        [SerializeField] private SlideBlockPanel stopPoint;

        /// <summary>
        /// Kick casts index i to the flag 1 &lt;&lt; i, so this order fixes which flag each axis
        /// uses.
        /// </summary>
        private static readonly Vector3[] MoveDirectionArray =
        {
            Vector3.right,
            Vector3.left,
            Vector3.forward,
            Vector3.back
        };

        public GameObject FieldObject => gameObject;

        public bool IsKickable => true;
        public int AdditionalKickedCount => 0;

        public void Kick(Vector3 force)
        {
            // 力の向きによって向きを決定
            if (movableDirection == SlideBlockDirection.None)
            {
                return;
            }

            // moveDirection is non-zero only while sliding, so a kick during a slide is ignored.
            if (moveDirection != Vector3.zero)
            {
                return;
            }

            var dotPowers = new[]
            {
                Vector3.Dot(force, MoveDirectionArray[0]),
                Vector3.Dot(force, MoveDirectionArray[1]),
                Vector3.Dot(force, MoveDirectionArray[2]),
                Vector3.Dot(force, MoveDirectionArray[3]),
            };

            // Largest dot wins and ties go to the lower index: force (3, 0, -5) gives 3, -3, -5,
            // 5, so index 3, back, flag 1 << 3.
            var max = dotPowers.Max();
            var index = System.Array.IndexOf(dotPowers, max);
            var moveDir = (SlideBlockDirection)(1 << index);

            if (movableDirection.HasFlag(moveDir))
            {
                StartMovement(MoveDirectionArray[index]);
            }
        }

        private void FixedUpdate()
        {
            var hasStopPoint = stopPoint != null;
            var stop = false;
            
            if (hasStopPoint)
            {
                var diff = stopPoint.Position - body.position;

                // FixedUpdateとUpdateのディレイを考慮する
                var pow = moveSpeed * Time.fixedDeltaTime + moveSpeed * (1f / 30f);
                // Stop radius covers one physics step plus one 30 fps frame: speed 6 at 0.02 s
                // gives 0.12 + 0.2 = 0.32, compared squared against the full 3D offset.
                stop = diff.sqrMagnitude <= Mathf.Pow(pow, 2);
            }
            
            if (stop)
            {
                // Snaps to the panel, adopts its allowed directions and clears the panel so this
                // check stops running.
                transform.position = stopPoint.Position;
                movableDirection = stopPoint.MovableDirection;
                StopMovement();
                stopPoint = null;
            }
            else
            {
                body.velocity = moveDirection * moveSpeed;
            }
        }

        private void OnCollisionEnter(Collision other)
        {
            // 別のブロックにぶつかったら移動を停止する
            if (other.gameObject.CompareTag("SlideBlock"))
            {
                StopMovement();
            }

            // プレイヤーが移動方向の先にいるときは停止する
            if (other.gameObject.CompareTag("Player"))
            {
                var stopRaycastAngle = 50f;
                var diff = other.transform.position - transform.position;
                diff.y = 0f;
                // Stops only when the player lies within 50° of the travel direction on the
                // horizontal plane; a zero moveDirection gives 90°.
                if (Mathf.Acos(Vector3.Dot(moveDirection, diff.normalized)) * Mathf.Rad2Deg <= stopRaycastAngle)
                {
                    StopMovement();
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            // 進行方向先の停止地点抽出
            if (other.gameObject.TryGetComponent<SlideBlockPanel>(out var panel))
            {
                // The latest panel entered replaces any earlier one.
                stopPoint = panel;
            }
        }

        private void OnTriggerStay(Collider other)
        {
            // Knockback applies only while the body has velocity.
            if (body.velocity.sqrMagnitude <= 0f)
            {
                return;
            }

            // ダメージ判定
            if (other.gameObject.TryGetComponent<IDamageApplicable>(out var applicable))
            {
                var dir = other.transform.position - transform.position;
                dir.y = 0f;
                
                // In Unity's left-handed axes a positive cross y means the target is right of
                // travel, and +90° about up turns the force right, so targets are pushed toward
                // their own side.
                var isRight = Vector3.Cross(moveDirection, dir).y > 0;
                var direction = isRight ? 1 : -1;

                var force = moveDirection * knockbackForce.HorizontalForce;
                force = Quaternion.AngleAxis(90f * direction, Vector3.up) * force;
                force.y = knockbackForce.VerticalForce;
                
                // Zero damage, knockback only, restricted to the Enemy layer.
                var damage = new AddForceDamage(0, force, DamageLayer.Enemy);
                damage.Duration = knockbackForce.Duration;
                damage.SetDamageSource(DamageSource.Gimmick);
                applicable.ApplyDamage(damage);
            }
        }

        private void StartMovement(Vector3 direction)
        {
            moveDirection = direction;
            var isMovableX = Mathf.Abs(moveDirection.x) > 0f;
            // Both directions on the travel axis become allowed, replacing the old set until a
            // panel overrides it.
            movableDirection = isMovableX ? SlideBlockDirection.Right | SlideBlockDirection.Left : SlideBlockDirection.Forward | SlideBlockDirection.Back;
            // Rotation stays frozen while sliding; StopMovement freezes position too.
            body.constraints = RigidbodyConstraints.FreezeRotation;
            Instantiate(slideEffectPrefab, transform.position, Quaternion.LookRotation(-direction), transform);
            MasterAudio.PlaySound3DAtVector3AndForget(hitSE, transform.position);
            MasterAudio.PlaySound3DAtVector3AndForget(slideSE, transform.position);
        }

        private void StopMovement()
        {
            moveDirection = Vector3.zero;
            body.constraints = RigidbodyConstraints.FreezeAll;
        }
    }
}
