/*
 * Extends the knockback state with setters for its ignore and drill-kick-shock-wave-only flags,
 * and starts a knockback with a force and a wait duration.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyKnockbackController : IEnemyStateKnockback
    {
        void SetIgnoreKnockback(bool ignoreKnockback);
        void SetDrillKickShockWaveOnly(bool drillKickShockWaveOnly);
        void StartKnockback(Vector3 force, float waitDuration);
    }
}
