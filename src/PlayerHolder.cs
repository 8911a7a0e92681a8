/*
 * Lets the player pick up, carry and drop objects on the SnowBall layer. TryGetHoldableObject
 * finds a candidate inside a box collider, Hold takes it and parents it to a hold point, and
 * Unhold detaches it into the world. HoldObj is the single slot that IsHolding and
 * ValidateHoldObject read.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーの持つ処理を扱うクラス
    /// </summary>
    public class PlayerHolder : MonoBehaviour, IHolder
    {
        [SerializeField]
        private PlayerCharacterController playerController = null;
        [SerializeField]
        private float holdableHeightOffset = 0.5f;

        private LayerMask mask;

        #region properties
        /// <summary>
        /// ホールドしているオブジェクト
        /// </summary>
        public IHoldable HoldObj { get; private set; }

        /// <summary>
        /// ホールドしているかどうか
        /// </summary>
        public bool IsHolding
        {
            get { return HoldObj != null; }
        }

        /// <summary>
        /// プレイヤーの移動速度
        /// </summary>
        public float MoveSpeed
        {
            get { return playerController.HorizontalSpeed; }
        }
        
        /// <summary>
        /// Transform
        /// </summary>
        public Transform Transform
        {
            get { return transform; }
        }
        #endregion

        #region MonoBehaviour
        private void Awake()
        {
            // TryGetHoldableObject searches only this layer and relies on Awake having filled the
            // mask.
            mask = LayerMask.GetMask("SnowBall");
        }

        private void OnDestroy()
        {
            playerController = null;
            HoldObj = null;
        }
        #endregion

        #region publicメソッド
        /// <summary>
        /// Holdしている対象をUnholdする処理
        /// </summary>
        public void Unhold()
        {
            //持っているオブジェクトを自分の子供から外し、ワールド空間に配置する
            if (IsHolding)
            {
                var holdObj = HoldObj.FieldObject;
                if (holdObj != null)
                {
                    // SetParent(null) moves the object to the scene root. HoldObj is cleared
                    // afterwards even when its FieldObject was already gone, and in that case the
                    // holdable's own Unhold is not called.
                    holdObj.transform.SetParent(null);
                    HoldObj.Unhold();
                }
            }
            HoldObj = null;
        }

        /// <summary>
        /// IHoldableの処理を行う
        /// </summary>
        public void Hold(IHoldable holdable, Transform holdPoint)
        {
            // The holdable is told first, then recorded, then placed: its local rotation is zeroed
            // and it is set at the negative HoldOffset from the hold point.
            holdable.Hold(this);
            HoldObj = holdable;

            var holdObj = HoldObj.FieldObject;
            //子オブジェクトに配置し、自分の前に配置する
            holdObj.transform.SetParent(holdPoint);
            holdObj.transform.localRotation = Quaternion.identity;
            holdObj.transform.localPosition = -holdable.HoldOffset;
        }

        /// <summary>
        /// 持っているものが自分の目の高さまであるかどうかを返す処理
        /// </summary>
        public bool ValidateHoldObject()
        {
            if (!IsHolding)
            {
                return true;
            }
            //持っているもののY方向位置が自分の半径+設定値以下のサイズの高さであれば
            var threshold = holdableHeightOffset + HoldObj.Radius;
            // The height tested is the local Y under the hold point. For example, an offset of 0.5
            // and a radius of 0.3 give a threshold of 0.8, so 0.7 passes and 0.9 fails. Holding
            // nothing always passes.
            return HoldObj.FieldObject.transform.localPosition.y < threshold;
        }

        /// <summary>
        /// IHoldableの処理を行う
        /// 持てるものがあれば、取得する
        /// </summary>
        /// <returns>見つかったかどうか</returns>
        public bool TryGetHoldableObject(Transform holdPoint, BoxCollider area, out IHoldable holdable)
        {
            holdable = null;
            // Trigger colliders are ignored, and the first hit whose CanHold is true is returned.
            // If no hit qualifies, the method returns false with a null holdable.
            var hits = area.GetAreaComponents<IHoldable>(mask, QueryTriggerInteraction.Ignore);
            
            foreach (var hit in hits)
            {
                if (hit.CanHold())
                {
                    holdable = hit;
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
