/*
 * Destroys this GameObject when the sibling attack trigger reports a hit; AddTo ends the
 * subscription when this component is destroyed.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    [RequireComponent(typeof(EnemyAttackTrigger))]
    public class EnemyAttackOnHitDestroy : MonoBehaviour
    {
        private EnemyAttackTrigger attackTrigger;

        private void Start()
        {
            var trigger = GetComponent<EnemyAttackTrigger>();
            trigger.OnHit.Subscribe(_ =>
            {
                Destroy(gameObject);
            }).AddTo(this);
        }
    }
}
