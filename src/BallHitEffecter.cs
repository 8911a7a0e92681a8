/*
 * Spawns a hit effect where the ball strikes something. It skips this while the shared snow ball
 * condition reports free movement, and when the object struck is tagged Enemy.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ボールが衝突した際のヒットエフェクトを制御するクラス
    /// </summary>
    public class BallHitEffecter : MonoBehaviour
    {
        [SerializeField] private GameObject hitEffectPrefab;

        [SerializeField] private SnowBallConditionContainer conditionContainer;
        private SnowBallCondition Condition => conditionContainer.Condition;

        private void OnCollisionEnter(Collision other)
        {
            if (Condition.IsOnFreeMove) return;

            // 敵に触れた場合はエフェクトを出さない
            if (other.gameObject.CompareTag("Enemy"))
            {
                return;
            }

            // Only the first contact is used, so a collision with several contacts still yields
            // one effect.
            var contact = other.GetContact(0);

            var point = contact.point;  // 衝突した座標
            var normal = contact.normal;    // 衝突面の法線

            var effectObj = Instantiate(hitEffectPrefab);
            effectObj.transform.position = point;               // 衝突した座標にエフェクトを設置
            // Looking at a point one unit along the normal turns the effect's forward axis onto
            // the contact normal.
            effectObj.transform.LookAt(point + normal, Vector3.up);                       // エフェクトを法線方向に向ける
        }
    }
}
