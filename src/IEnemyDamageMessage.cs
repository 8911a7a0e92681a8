/*
 * Carries a Damage, its float amount and the world hit position.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyDamageMessage
    {
        Damage Damage { get; }
        float DamageAmount { get; }

        Vector3 HitPosition { get; }
    }
}
