/*
 * Damage that carries an ExplosionForce fixed at construction and a settable duration. That
 * duration starts at 0.5 seconds, longer than the 0.2-second default of AddForceDamage.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class ExplosionForceDamage : Damage
    {
        public ExplosionForce Force { get; private set; } = default;

        /// <summary>
        /// 衝撃波による移動入力制御時間
        /// </summary>
        public float Duration { get; set; } = 0.5f;

        public ExplosionForceDamage(float amount, ExplosionForce force, DamageLayer layer) 
            : base(amount, layer)
        {
            this.Force = force;
        }
    }
}
