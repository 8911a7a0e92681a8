/*
 * Exposes knockback state: whether it is active, its wait duration and force, and the ignore and
 * drill-kick-shock-wave-only flags.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyStateKnockback
    {
        bool IsOnKnockBack { get; }
        float KnockbackWaitDuration { get; }
        Vector3 KnockbackForce { get; }
        bool IsIgnoreKnockback { get; }
        bool DrillKickShockWaveOnly { get; }
    }
}
