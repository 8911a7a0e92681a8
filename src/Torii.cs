/*
 * Warps objects that have a rigidbody between a linked pair of gates. Entering the trigger records
 * which side of the gate plane an object is on. Each stay event re-checks the side, and a change
 * means the object passed through. A player, an unfrozen enemy or a thrown snowball is then moved
 * to the linked gate, keeping its height relative to this gate and nudged out on the matching
 * side. A switch toggles the gate's active state relative to its start state, and Save/Load
 * persist that state by object ID.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Gardador.SBW;

namespace Gardador.SBW
{
    /// <summary>
    /// 鳥居(ワープ地点)制御コンポーネント
    /// </summary>
    public class Torii : MonoBehaviour, IAreaConditionSave
    {
        /// <summary>
        /// 鳥居の方向定義
        /// </summary>
        public enum WarpDirection
        {
            Undefined,
            From,
            To
        }

        /// <summary>
        /// Distance past the linked gate's plane where a warped object lands, so it arrives clear
        /// of that plane; the sign follows the side the object is now on.
        /// </summary>
        readonly float PassThroughOffset = 0.1f;

        [SerializeField, Header("最初からワープ可能か")]
        bool isActiveOnStart = true;

        [SerializeField, Header("ワープ先の鳥居")]
        Torii warpTo = null;

        [SerializeField, Header("ワープ元・ワープ先の色設定")]
        WarpDirection warpDirection = WarpDirection.Undefined;

        [SerializeField]
        TriggerEventObserver triggerEvent = default;

        [SerializeField]
        GameObject warpEffect = default;

        [SerializeField]
        SwitchGimmickTarget switchGimmickTarget = default;

        [SerializeField]
        MeshRenderer toriiRenderer = default;

        [SerializeField]
        Material warpFromMaterial = default;

        [SerializeField]
        Material warpToMaterial = default;

        [SerializeField]
        UniqueObjectID uniqueObjectID = default;

        [SerializeField, SoundGroup]
        string warpSE = "";

        /// <summary>
        /// Side recorded on entry for each object, true meaning the side transform.forward points
        /// to. An object can only warp while it has an entry, and exit removes it.
        /// </summary>
        readonly Dictionary<GameObject, bool> checkForwardDictionary = new Dictionary<GameObject, bool>();

        bool IsGimmickActive => triggerEvent.gameObject.activeInHierarchy;

        /// <summary>
        /// Creates and registers a ToriiCondition the first time this ID is saved, then overwrites
        /// its active flag on every save.
        /// </summary>
        public void Save(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;
            if (!areaCondition.TryGetGimmickCondition(id, out var gimmickCondition))
            {
                gimmickCondition = new ToriiCondition();
                areaCondition.TryAddGimmickCondition(id, gimmickCondition);
            }

            var toriiCondtion = gimmickCondition as ToriiCondition;
            toriiCondtion.SetIsActive(IsGimmickActive);
        }

        /// <summary>
        /// Applies the saved active state only if an entry exists for this ID; otherwise the
        /// current state is left as it is.
        /// </summary>
        public void Load(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;
            if (areaCondition.TryGetGimmickCondition(id, out var gimmickCondition))
            {
                var toriiCondtion = gimmickCondition as ToriiCondition;
                SetGimmickActive(toriiCondtion.IsActive);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            //トリガー内の全オブジェクトの前後方向の判定を記録する
            triggerEvent.OnEnter
                .TakeUntilDestroy(this)
                .Where(other => other.attachedRigidbody != null)
                .Subscribe(other =>
                {
                    // TryAdd leaves an existing entry untouched, so a repeated enter keeps the
                    // side first recorded.
                    bool isExsistsForward = IsObjectExsistsForward(other.gameObject);
                    checkForwardDictionary.TryAdd(other.gameObject, isExsistsForward);
                });

            //Triggerから出たら辞書から削除する
            triggerEvent.OnExit
                .TakeUntilDestroy(this)
                .Where(other => other.attachedRigidbody != null)
                .Subscribe(other =>
                {
                    GameObject key = other.gameObject;
                    if (checkForwardDictionary.ContainsKey(key))
                    {
                        checkForwardDictionary.Remove(key);
                    }
                });

            // Stay events drive the crossing test, and only objects with a recorded side are
            // considered.
            triggerEvent.OnStay
                .TakeUntilDestroy(this)
                .Where(other => other.attachedRigidbody != null)
                .Subscribe(other =>
                {
                    //ワープ判定
                    OnHitTrigger(other);
                });

            switchGimmickTarget.OnTriggered
                .TakeUntilDestroy(this)
                .Subscribe(value =>
                {
                    //スイッチOnで前後逆転させる
                    var isActive = value ^ isActiveOnStart;
                    // XOR makes the switch invert the start state: with isActiveOnStart true,
                    // switch on gives inactive and off gives active; with it false, the reverse.
                    SetGimmickActive(isActive);
                });

            ApplyMaterial();
            SetGimmickActive(isActiveOnStart);
        }

        /// <summary>
        /// Deactivating the trigger object stops it raising trigger events, so no warps happen
        /// while the gate is inactive, and the effect follows the same flag.
        /// </summary>
        void SetGimmickActive(bool isActive)
        {
            triggerEvent.gameObject.SetActive(isActive);
            warpEffect.SetActive(isActive);
        }

        void OnHitTrigger(Collider other)
        {
            GameObject key = other.gameObject;
            // Without a recorded side there is nothing to compare against, so no crossing can be
            // detected.
            if (!checkForwardDictionary.ContainsKey(key))
            {
                return;
            }

            // Each tag branch compares the side now with the side recorded on entry; a difference
            // means the object crossed the gate plane after entering.
            if (other.gameObject.CompareTag("Player"))
            {
                if (!other.gameObject.TryGetComponent(out PlayerCharacterController playerController))
                {
                    return;
                }

                //プレイヤーならプレイヤーをワープさせる
                bool isExsistsForward = IsObjectExsistsForward(key);
                if (checkForwardDictionary[key] != isExsistsForward)
                {
                    // Worked example: gate at y 0, player at y 1.5, now on the forward side; the
                    // landing point is the linked gate's position plus 1.5 up plus 0.1 along its
                    // forward.
                    Vector3 positionDiff = (other.transform.position.y - transform.position.y) * Vector3.up;
                    Vector3 warpOffset = warpTo.transform.forward * PassThroughOffset;
                    warpOffset *= isExsistsForward ? 1.0f : -1.0f;
                    Vector3 warpPosition = warpTo.transform.position + positionDiff + warpOffset;
                    playerController.SetPosition(warpPosition);

                    MasterAudio.PlaySoundAndForget(warpSE);
                }
            }

            if (other.gameObject.CompareTag("Enemy"))
            {
                if (!other.gameObject.TryGetComponent(out EnemyBehaviour behaviour))
                {
                    return;
                }

                //凍ってたらワープ処理無し
                if (behaviour.Freezable.IsFrozen)
                {
                    return;
                }

                //敵のモーターを取得
                if (!other.gameObject.TryGetComponent(out KinematicCharacterController.KinematicCharacterMotor motor))
                {
                    return;
                }

                bool isExsistsForward = IsObjectExsistsForward(key);
                if (checkForwardDictionary[key] != isExsistsForward)
                {
                    //位置の更新はKCCでやったほうが不具合が少ないっぽい
                    Vector3 positionDiff = (other.transform.position.y - transform.position.y) * Vector3.up;
                    Vector3 warpOffset = warpTo.transform.forward * PassThroughOffset;
                    warpOffset *= isExsistsForward ? 1.0f : -1.0f;
                    Vector3 warpPosition = warpTo.transform.position + positionDiff + warpOffset;

                    motor.SetPosition(warpPosition, true);

                    MasterAudio.PlaySoundAndForget(warpSE);
                }
            }

            if (other.gameObject.CompareTag("SnowBall"))
            {
                // Non-null here because the stay stream in Start drops colliders without an
                // attached rigidbody.
                Rigidbody rb = other.attachedRigidbody;

                //投射前はワープ処理無し
                if (rb.isKinematic)
                {
                    return;
                }

                bool isExsistsForward = IsObjectExsistsForward(key);
                if (checkForwardDictionary[key] != isExsistsForward)
                {
                    Vector3 positionDiff = (other.transform.position.y - transform.position.y) * Vector3.up;
                    Vector3 warpOffset = warpTo.transform.forward * PassThroughOffset;
                    warpOffset *= isExsistsForward ? 1.0f : -1.0f;
                    Vector3 warpPosition = warpTo.transform.position + positionDiff + warpOffset;

                    rb.MovePosition(warpPosition);

                    MasterAudio.PlaySoundAndForget(warpSE);
                }
            }
        }

        /// <summary>
        /// Flattens both vectors to the ground plane and takes the y of their cross product, whose
        /// sign gives the side. Example with the gate unrotated: right is (1,0,0); an object at +1
        /// on z gives Cross((0,0,1),(1,0,0)).y = 1, so true, and at -1 on z gives -1, so false. An
        /// object exactly on the plane gives 0 and counts as false.
        /// </summary>
        bool IsObjectExsistsForward(GameObject other)
        {
            //鳥居から他オブジェクトへの方向
            Vector3 toObject = other.transform.position - transform.position;
            toObject.y = 0.0f;
            //鳥居の正面方向
            Vector3 forward = transform.right;
            forward.y = 0.0f;
            return Vector3.Cross(toObject, forward).y > 0.0f;
        }

        void ApplyMaterial()
        {
            // Only From gets the from-material, while To and Undefined both get the to-material;
            // assigning .material gives this renderer its own material instance.
            Material applyMaterial = (warpDirection == WarpDirection.From) ? warpFromMaterial : warpToMaterial;
            toriiRenderer.material = applyMaterial;
        }

        /// <summary>
        /// Gives the linked gate the opposite direction to this one, but only when this gate has a
        /// direction and the link points both ways.
        /// </summary>
        void UpdateWarpDirectionDefinition()
        {
            //ワープ方向設定済み？
            if (warpDirection == WarpDirection.Undefined)
            {
                return;
            }

            //繋がれたワープ位置を拾う
            if (warpTo.warpTo == null || warpTo.warpTo != this)
            {
                return;
            }

            WarpDirection toDirection = (warpDirection == WarpDirection.From)
                ? WarpDirection.To
                : WarpDirection.From;

            warpTo.warpDirection = toDirection;
        }

        //繋がれた時自動で正反対の扉に設定する
        void ConnectEachOther()
        {
            if (warpTo == null)
            {
                return;
            }

            // When the link is one-way, the partner is pointed back here and this gate becomes
            // From, so the call below sets the partner to To.
            if (warpTo.warpTo == null || warpTo.warpTo != this)
            {
                warpTo.warpTo = this;
                warpDirection = WarpDirection.From;
                UpdateWarpDirectionDefinition();
            }
        }

        //鳥居のつながりを可視化
        private void OnDrawGizmos()
        {
            if (warpTo == null)
            {
                return;
            }

            // The line is drawn 3 units above both gates to show the link in the scene view.
            Vector3 start = transform.position + Vector3.up * 3.0f;
            Vector3 end = warpTo.transform.position + Vector3.up * 3.0f;
            Gizmos.DrawLine(start, end);
        }
    }
}
