/*
 * Handles freezing hits on one collider. Every hit adds freeze through the injected damage
 * applier. When hitToDamage is set, the hit also becomes an ice-bullet damage carrying the hit
 * position and owner, which is applied as ordinary damage. An EnemyDamageTrigger must sit on the
 * same object, because it is fetched in Awake and used to fill the message.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     冷気弾に反応して凍結する
    /// </summary>
    public class EnemyFreezeTrigger : MonoBehaviour, IFreezable
    {
        // 凍結された時にダメージを与えるかどうか
        [SerializeField] private bool hitToDamage = false;

        // BaseEnemy
        [Inject] private IEnemyDamageApplier damageApplier;

        private EnemyDamageTrigger damageTrigger;
        /// <summary>
        /// A single message instance is kept and passed to RefreshDamageMessage on every hit,
        /// instead of creating a new one per hit.
        /// </summary>
        private readonly EnemyDamageMassage damageMassage = new EnemyDamageMassage();

        private void Awake()
        {
            damageTrigger = GetComponent<EnemyDamageTrigger>();
        }

        // IFreezable の実装

        public void Freeze(float amount, Vector3 hitPosition, IDamageOwner damageOwner)
        {
            // 凍結処理
            damageApplier.ApplyFreeze(amount);

            if(hitToDamage)
            {
                // ダメージ処理
                var damage = new IceBulletDamage(hitPosition);
                damage.SetDamageOwner(damageOwner);
                damageTrigger.RefreshDamageMessage(damageMassage, damage);

                bool isProceed;
                damageApplier.ApplyDamage(damageMassage, out isProceed);
            }
        }
    }
}
