/*
 * Destroys its own game object once it has no children left, and exposes the drop and flight
 * components set in the inspector so other code can drive the child item's fall and flight.
 */
using UnityEngine;

namespace Gardador.SBW
{
	/// <summary>
	/// 生成直後に回収対象になるアイテムを制御
	/// </summary>
    public class FieldItemDroper : MonoBehaviour
    {
		#region SerializeField
        /// <summary>
        /// ドロップ制御
        /// </summary>
        [SerializeField]
        private FieldObjectDroper droper;

		/// <summary>
		/// 飛行制御
		/// </summary>
		[SerializeField]
		private FieldItemForcedAcquisition flyer;
		#endregion

		#region Property
        /// <summary>
        /// ドロップ制御
        /// </summary>
        public FieldObjectDroper Droper => droper;
        /// <summary>
        /// 飛行制御
        /// </summary>
        public FieldItemForcedAcquisition Flyer => flyer;
        #endregion

        private void Update()
        {
            // 子要素が0ならアイテムが回収されたのでこのオブジェクトを消滅させる
            if(transform.childCount <= 0)
            {
                // Because this check runs every frame, the parent is removed on the first Update
                // after its last child is gone.
                Destroy(this.gameObject);
            }
        }
    }
}
