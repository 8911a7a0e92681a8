/*
 * Applies damage messages and reports through an out flag whether they hit, applies freeze
 * amounts, and exposes a settable ignore-damage flag.
 */
using Gardador.SBW;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyDamageApplier
    {
        bool IgnoreDamage { get; set; }
        void ApplyDamage(IEnemyDamageMessage damageMassage, out bool isHit);
        void ApplyFreeze(float freezeAmount);
    }
}
