/*
 * Enemy push damage that can also carry a drill kick shock wave. SetPlayerDrillKick stores the
 * shock wave and raises a flag that is never cleared. Until it is called, IsPlayerDrillKick is
 * false and DrillKickShockWaveDamage is null.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class NinjaDaemonRollingDamage : EnemyDetectDamage
    {
        private bool playerDrillKick = false;
        private DrillKickShockWaveDamage drillKickShockWaveDamage;

        public NinjaDaemonRollingDamage(float amount, Vector3 force, DamageLayer damageLayer) : base(amount, force, damageLayer)
        {
        }
        public void SetPlayerDrillKick(DrillKickShockWaveDamage drillKickShockWaveDamage)
        {
            this.playerDrillKick = true;
            this.drillKickShockWaveDamage = drillKickShockWaveDamage;
        }
        public bool IsPlayerDrillKick()
        {
            return playerDrillKick;
        }

        public DrillKickShockWaveDamage DrillKickShockWaveDamage => drillKickShockWaveDamage;
    }
}
