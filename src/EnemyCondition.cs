/*
 * Base condition component; Evaluate returns false unless a subclass overrides it.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyCondition : MonoBehaviour
    {
        public virtual bool Evaluate()
        {
            return false;
        }
    }
}
