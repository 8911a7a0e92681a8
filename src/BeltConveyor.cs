/*
 * Carries players, snowballs and enemies that rest on the belt along its local right axis at
 * conveyorSpeed, flipping to the left axis when running in reverse. ApplyConveyorRotation is the
 * single place that changes direction: it stores the current direction and matches the belt
 * animation and texture scroll to it. Switch events XOR the serialized starting direction, and
 * Save/Load store the current direction by unique ID. Each trigger-stay event moves an object one
 * fixed timestep along the belt, but only if the object is on or above the belt's base.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class BeltConveyor : MonoBehaviour, IAreaConditionSave
    {
        [SerializeField, Header("コンベアの流れるスピード")]
        private float conveyorSpeed = 5.0f;
        [SerializeField, Header("コンベアのスクロールスピード倍率")]
        private float conveyorScrollSpeedMultiplier = 0.314f;
        [SerializeField, Header("コンベアの回転方向[順回転か？]")]
        private bool isForwardRotation = true;
        [SerializeField]
        private SimpleAnimancerClipPlayer animancerClipPlayer;
        [SerializeField]
        private MeshRenderer conveyorRenderer;
        [SerializeField]
        private TriggerEventObserver triggerEvent;
        [SerializeField]
        private BoxCollider triggerCollider;
        [SerializeField]
        private SwitchGimmickTarget switchTarget;
        [SerializeField]
        private UniqueObjectID uniqueObjectID;
        private MaterialPropertyBlock materialPropertyBlock;
        /// <summary>
        /// The live direction, kept apart from the serialized isForwardRotation that switch events
        /// XOR against and the editor gizmo shows.
        /// </summary>
        private bool isCurrentRotationForward;

        private Vector3 ConveyorDirection
        {
            get
            {
                if (isCurrentRotationForward == false)
                {
                    return -transform.right;
                }

                return transform.right;
            }
        }
        /// <summary>
        /// Velocity in units per second, e.g. speed 5 reversed gives 5 units/s along −right.
        /// </summary>
        private Vector3 MoveDirection => ConveyorDirection * conveyorSpeed;

        /// <summary>
        /// Finds or creates this ID's condition record and writes the current direction into it.
        /// </summary>
        public void Save(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;

            var gimmickCondition = null as GimmickCondition;
            if (!areaCondition.TryGetGimmickCondition(id, out gimmickCondition))
            {
                gimmickCondition = new BeltConveyorCondition();

                areaCondition.TryAddGimmickCondition(id, gimmickCondition);
            }

            (gimmickCondition as BeltConveyorCondition).SetIsForwardRotation(isCurrentRotationForward);
        }

        public void Load(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;

            var gimmickCondition = null as GimmickCondition;
            if (areaCondition.TryGetGimmickCondition(id, out gimmickCondition))
            {
                var conveyorCondition = gimmickCondition as BeltConveyorCondition;
                // Goes through ApplyConveyorRotation so the animation and texture follow the
                // loaded direction, not only the flag.
                ApplyConveyorRotation(conveyorCondition.IsForwardRotation);
            }
        }

        private void Awake()
        {
            materialPropertyBlock = new MaterialPropertyBlock();
        }

        private void Start()
        {
            ApplyConveyorRotation(isForwardRotation);

            triggerEvent
                .OnStay
                .TakeUntilDestroy(this)
                .Subscribe(other =>
                {
                    ApplyConveyorForce(other);
                });

            switchTarget
                .OnTriggered
                .TakeUntilDestroy(this)
                .Subscribe(value =>
                {
                    // A switch value of true reverses the starting direction, and false restores
                    // it.
                    var isForward = isForwardRotation ^ value;
                    ApplyConveyorRotation(isForward);
                });
        }

        private void ApplyConveyorRotation(bool isForwardRotation)
        {
            isCurrentRotationForward = isForwardRotation;
            var directionSign = isCurrentRotationForward ? 1.0f : -1.0f;

            //コンベアのアニメーション
            var conveyorSpeed = this.conveyorSpeed * directionSign;
            // This local shadows the field and carries the sign, so reverse running plays the clip
            // at negative speed.
            animancerClipPlayer.Play(conveyorSpeed);

            //コンベアのテクスチャ
            conveyorRenderer.GetPropertyBlock(materialPropertyBlock);

            //ベルトの移動スピードに合わせてテクスチャのスクロールを行う
            var scrollSpeed = conveyorSpeed * conveyorScrollSpeedMultiplier;

            //テクスチャのスクロールを行う
            materialPropertyBlock.SetVector("_BaseMap_SC", new Vector4(0, scrollSpeed, 0, 0));

            // A property block changes this renderer's scroll without creating a new material
            // instance. With speed 5 and multiplier 0.314, the Y scroll value is 1.57, or −1.57 in
            // reverse.
            conveyorRenderer.SetPropertyBlock(materialPropertyBlock);
        }

        /// <summary>
        /// Each tag check returns from the whole method when a condition fails. Displacement per
        /// call is MoveDirection times the fixed timestep, e.g. speed 5 with a 0.02 s step moves
        /// 0.1 units.
        /// </summary>
        private void ApplyConveyorForce(Collider other)
        {
            // コンベア補正処理
            if (other.gameObject.CompareTag("Player"))
            {
                if (!IsOnConveyor(other.transform.position))
                {
                    return;
                }

                if (!other.gameObject.TryGetComponent<PlayerCharacterController>(out var playerController))
                {
                    return;
                }

                var newPosition = other.transform.position + MoveDirection * Time.fixedDeltaTime;
                playerController.SetPosition(newPosition);
            }

            if (other.gameObject.CompareTag("SnowBall"))
            {
                // Tests the lowest point of the ball, one radius below its centre, rather than the
                // centre itself.
                var checkPos = other.transform.position + Vector3.down * (other as SphereCollider).radius;
                if (!IsOnConveyor(checkPos))
                {
                    return;
                }

                var rigid = other.attachedRigidbody;
                // Kinematic bodies are left alone; others are moved with MovePosition so the
                // physics engine sees the motion.
                if (rigid.isKinematic)
                {
                    return;
                }

                var movePos = other.transform.position + MoveDirection * Time.fixedDeltaTime;
                rigid.MovePosition(movePos);
            }

            if (other.gameObject.CompareTag("Enemy"))
            {
                if (!IsOnConveyor(other.transform.position))
                {
                    return;
                }

                if (!other.gameObject.TryGetComponent<EnemyBehaviour>(out var enemy))
                {
                    return;
                }

                // Frozen enemies stay where they are.
                if (enemy.Freezable.IsFrozen)
                {
                    return;
                }

                if (!other.gameObject.TryGetComponent<KinematicCharacterController.KinematicCharacterMotor>(out var motor))
                {
                    return;
                }

                var movePos = other.transform.position + MoveDirection * Time.fixedDeltaTime;
                motor.SetPosition(movePos);
            }
        }
        private bool IsOnConveyor(Vector3 comparePos)
        {
            // Base point = position + up × (center.y − size.y), e.g. centre Y 0.5 and size Y 1 put
            // it 0.5 below the origin along up.
            var basePos = transform.position + transform.up * triggerCollider.center.y - transform.up * triggerCollider.size.y;
            var dir = comparePos - basePos;
            var upVector = transform.up;

            // Passes when the direction to the object is within about 96° of up, so objects at or
            // above the base plane count as on the belt.
            return Vector3.Dot(dir.normalized, upVector.normalized) >= -0.1f;
        }

        private void OnDrawGizmos()
        {
            var arrowOffset = Vector3.up * 2.0f;
            var pos = transform.position + arrowOffset;
            // In play mode the arrow shows the live direction; in the editor it shows the
            // serialized starting direction.
            var dir = (Application.isPlaying ? isCurrentRotationForward : isForwardRotation) ? transform.right : -transform.right;
            var rot = Quaternion.AngleAxis(90.0f, transform.right) * Quaternion.LookRotation(dir, transform.up);

            var savedColor = Gizmos.color;
            Gizmos.color = Color.red;
            MagicaCloth.GizmoUtility.DrawWireArrow(pos, rot, new Vector3(1, 1, 2), false);
            Gizmos.color = savedColor;
        }
    }

    public class BeltConveyorCondition : GimmickCondition
    {
        public bool IsForwardRotation { get; private set; }

        public void SetIsForwardRotation(bool value) => IsForwardRotation = value;
    }
}
