/*
 * Shows, hides and scales a marker made of a hit point object and an explosion area object. The
 * marker starts hidden because Awake deactivates it, and Show and Hide switch the whole marker
 * while the two Set...Active methods toggle each part on its own.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>プレイヤーのキック地点マーカー</summary>
    public class PlayerKickPointMarker : MonoBehaviour
    {
        /// <summary>ヒットポイント</summary>
        [SerializeField]
        private GameObject hitPoint = default;

        /// <summary>ダメージ的中範囲エリア</summary>
        [SerializeField]
        private GameObject explosionArea = default;

        /// <summary>表示する</summary>
        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>隠す</summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>スケール調整</summary>
        /// <param name="scale">スケール</param>
        public void SetScale(float scale)
        {
            // Only the explosion area is scaled, evenly on all axes; scale 2 gives localScale
            // (2,2,2) and the hit point keeps its size.
            explosionArea.transform.localScale = Vector3.one * scale;
        }

        /// <summary>Hit Point のアクティブ状態を切り替える</summary>
        /// <param name="isActive">アクティブ状態にするかどうか</param>
        public void SetHitPointActive(bool isActive)
        {
            hitPoint.SetActive(isActive);
        }

        /// <summary>Explosion Area のアクティブ状態を切り替える</summary>
        /// <param name="isActive">アクティブ状態にするかどうか</param>
        public void SetExplosionAreaActive(bool isActive)
        {
            explosionArea.SetActive(isActive);
        }

        private void Awake()
        {
            gameObject.SetActive(false);
        }
    }
}
