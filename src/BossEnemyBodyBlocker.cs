/*
 * While another enemy's blocker overlaps this trigger, this pushes the owning enemy horizontally
 * away from it through the injected force adder, keeping boss bodies apart.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class BossEnemyBodyBlocker : MonoBehaviour
    {
        [SerializeField] private float force = 2;
        [Inject] IEnemyExternalForceAdder enemyExternalForceAdder;
        [Inject] IEnemyGameObjectSelfGetter enemyGameObjectSelf;

        private Transform enemyTransform;

        private void Start()
        {
            enemyTransform = enemyGameObjectSelf.GetGameObject().transform;
        }

        private void OnTriggerStay(Collider other)
        {
            if (!other.gameObject.CompareTag("Enemy"))
            {
                return;
            }

            if (other.TryGetComponent(out BossEnemyBodyBlocker _))
            {
                var direction = other.gameObject.transform.position - enemyTransform.position;
                direction.y = 0;

                // Negated so the push points away from the other; e.g. an offset of (3,5,4)
                // flattens and normalizes to (0.6,0,0.8), and times force 2 and -1 gives
                // (-1.2,0,-1.6).
                enemyExternalForceAdder.AddExternalForce(direction.normalized * force * -1);
            }
        }
    }
}
