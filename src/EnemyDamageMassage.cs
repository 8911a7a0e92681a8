using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// A changeable message that its owner refreshes and reuses, so its values hold only until the
    /// next Refresh.
    /// </summary>
    public class EnemyDamageMassage : IEnemyDamageMessage
    {
        private Vector3 hitPosition;
        private float damageAmount;
        public Damage Damage { get; private set; }
        public float DamageAmount => damageAmount;

        public Vector3 HitPosition => hitPosition;

        public void Refresh(Damage damage, Vector3 hitPosition, float damageAmount)
        {
            Damage = damage;
            this.hitPosition = hitPosition;
            this.damageAmount = damageAmount;
        }
    }

    public static class EnemyDamageMessageExtension
    {
        /// <summary>
        /// Drill kick, ice bullet and damage floor hits are never snowball damage; any other damage
        /// with a positive Amount is, matching the type-first rule in EnemyDamageTrigger.
        /// </summary>
        public static bool IsSnowBallDamage(this IEnemyDamageMessage damageMessage)
        {
            return damageMessage.Damage is not (DrillKickShockWaveDamage or IceBulletDamage or DamageFloorDamage) && damageMessage.Damage.Amount > 0;
        }
    }
}
