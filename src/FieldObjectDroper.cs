using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 管理するGameObjectを飛ばす為のクラス
    /// </summary>
    public class FieldObjectDroper : MonoBehaviour
    {
        #region SerializeField
        /// <summary>
        /// 力を加える対象のリジッドボディ
        /// </summary>
        [SerializeField]
        private Rigidbody rigidBody;
        #endregion

        #region Public
        /// <summary>
        /// 力を加える
        /// </summary>
        /// <param name="force"></param>
        /// <param name="mode"></param>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            rigidBody.AddForce(force, mode);
        }

        /// <summary>
        /// 行動を止める
        /// </summary>
        public void Ignore()
        {
            // While kinematic, forces from AddForce no longer move the body.
            rigidBody.isKinematic = true;
        }
        #endregion
    }
}
