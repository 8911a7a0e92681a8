/*
 * A Damage that also carries a push vector, fixed at construction, and a settable push duration
 * that starts at 0.2 seconds.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class AddForceDamage : Damage
    {
        public Vector3 Force { get; private set; } = default;

        public float Duration { get; set; } = 0.2f;

        public AddForceDamage(float amount, Vector3 force, DamageLayer layer)
            : base(amount, layer)
        {
            this.Force = force;
        }
    }
}
