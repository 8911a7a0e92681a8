/*
 * Lets at most one positive-damage message through per frame. Zero or negative amounts always pass
 * and leave the recorded frame alone. Example: two hits in frame 120 means the first passes and
 * the second is rejected.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyDamageMultiStageFilter
    {
        private int lastHitFrameCount;

        public bool UpdateDamageApplicable(IEnemyDamageMessage damageMassage)
        {
            if (damageMassage.DamageAmount <= 0)
            {
                return true;
            }

            if (lastHitFrameCount < Time.frameCount)
            {
                lastHitFrameCount = Time.frameCount;
                return true;
            }

            return false;
        }
    }
}
