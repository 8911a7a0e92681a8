/*
 * Wraps animator parameter calls keyed by integer ids (triggers, bools and floats) plus a reset of
 * all triggers.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyAnimator
    {
        void ResetAllTrigger();

        void ResetTrigger(int id);

        void SetTrigger(int id);

        void SetBool(int id, bool value);

        void SetFloat(int id, float value);
    }

}
