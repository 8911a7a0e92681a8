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
        /// Any damage with a positive Amount counts as snowball damage, matching the fallback in
        /// EnemyDamageTrigger.
        /// </summary>
        public static bool IsSnowBallDamage(this IEnemyDamageMessage damageMessage)
        {
            return damageMessage.Damage.Amount > 0;
        }
    }
}
