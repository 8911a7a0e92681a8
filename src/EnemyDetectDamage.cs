using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Push damage dealt by an enemy; it sets the source to Enemy and forwards amount, force and
    /// layers.
    /// </summary>
    public class EnemyDetectDamage : AddForceDamage
    {
        public EnemyDetectDamage(float amount, Vector3 force, DamageLayer damageLayer)
            : base(amount, force, damageLayer)
        {
            this.SetDamageSource(DamageSource.Enemy);
        }
    }
}
