/*
 * A single lightning effect: a warning circle, then a strike that damages whatever overlaps its
 * capsule. SetCircleSize sizes both the visible circles and the capsule before a strike, and
 * Strike switches the visuals and applies the damage.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class LightningStrikeEffect : MonoBehaviour
    {
        [SerializeField]
        private GameObject circleEffect;
        [SerializeField]
        private GameObject strikeEffect;
        [SerializeField]
        private Transform[] scaledCircles;
        [SerializeField]
        private CapsuleCollider damageArea;
        [SerializeField]
        private LightningStrikeSettings settings;

        private LayerMask targetLayer;
        /// <summary>
        /// Buffer passed to the overlap query in Strike and reused across strikes.
        /// </summary>
        private Collider[] targets = new Collider[16];

        public void Hide()
        {
            circleEffect.SetActive(false);
            strikeEffect.SetActive(false);
        }

        public void ShowCircleEffect()
        {
            circleEffect.SetActive(true);
            strikeEffect.SetActive(false);
        }

        public void Strike()
        {
            circleEffect.SetActive(false);
            strikeEffect.SetActive(true);
            var enumerable = damageArea.GetAreaComponentsNonAlloc<IDamageApplicable>(
                in targets,
                targetLayer,
                QueryTriggerInteraction.Collide);

            // NOTE：プレイヤーやエネミー倒したらドロップアイテム出す処理がブロックされないようにしている
            var lightningDamage = new LightningStrikeDamage(settings.DamageAmount, DamageLayer.Player | DamageLayer.SnowBall);

            // Each target is handed both damage objects: the lightning one marked for Player and
            // SnowBall, and this one marked for Enemy, with zero amount and zero force.
            var explosionForce = new ExplosionForce(transform.position, 0, 0);
            var explosionForceDamage = new  ExplosionForceDamage(0, explosionForce, DamageLayer.Enemy);
            explosionForceDamage.SetDamageSource(DamageSource.Gimmick);

            foreach (var element in enumerable)
            {
                element.ApplyDamage(lightningDamage);
                element.ApplyDamage(explosionForceDamage);
            }
        }

        public void SetCircleSize(float size)
        {
            foreach (var t in scaledCircles)
            {
                var scale = t.localScale;
                scale = new Vector3(size, scale.y, size);
                t.localScale = scale;
            }
            damageArea.radius = size;
            // Example: height 10 and size 2 give a center of (0, 3, 0), so a vertical capsule
            // reaches from 2 below the origin to 8 above it, with its lower hemisphere centred on
            // the origin.
            damageArea.center = Vector3.up * (damageArea.height / 2 - size);
        }

        private void Awake()
        {
            // Built once here so that every strike reuses the combined mask.
            targetLayer = 1 << LayerMask.NameToLayer("Player");
            targetLayer |= 1 << LayerMask.NameToLayer("Enemy");
            targetLayer |= 1 << LayerMask.NameToLayer("SnowBall");
            targetLayer |= 1 << LayerMask.NameToLayer("PenetrationBall");
        }
    }
}
