using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ポータル接続点
    /// </summary>
    public class PortalConnectionPoint : MonoBehaviour
    {
        /// <summary>
        /// Screen anchor where portal lines attach.
        /// </summary>
        [SerializeField]
        private RectTransform point;
        [SerializeField]
        private PortalAddress address;

        /// <summary>
        /// ポータル接続点
        /// </summary>
        public RectTransform Point => point;
        /// <summary>
        /// ポータル接続情報
        /// </summary>
        public PortalAddress Address => address;

        /// <summary>
        /// ポータル接続情報を設定
        /// </summary>
        /// <param name="address">ポータル接続情報</param>
        public void SetAddress(PortalAddress address)
        {
            // Replaces the address this point reports; the point itself is not moved.
            this.address = address;
        }
    }
}
