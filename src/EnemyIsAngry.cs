/*
 * Decorator that passes while the injected anger component reports angry. If injection left the
 * component null, it logs an error naming this game object and fails the check.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 怒られたか
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyIsAngry")]
    public class EnemyIsAngry : Decorator
    {
        // 怒られたか
        [Inject] IEnemyAngry angry;

        protected override bool OnConditionCheck()
        {
            if (angry == null)
            {
                Debug.LogError("怒りが見つからない " + gameObject.name);
                return false;
            }
            return angry.IsAngry;
        }
    }
}
