/*
 * While the player overlaps this trigger, this pushes the player horizontally away from the owning
 * enemy through the player's force receiver.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class BossEnemyPlayerBlocker : MonoBehaviour
    {
        [SerializeField] private float force = 8;
        [Inject] IEnemyGameObjectSelfGetter enemyGameObjectSelf;

        private Transform enemyTransform;

        private void Start()
        {
            enemyTransform = enemyGameObjectSelf.GetGameObject().transform;
        }

        private void OnTriggerStay(Collider other)
        {
            if (!other.gameObject.CompareTag("Player"))
            {
                return;
            }

            if (other.TryGetComponent(out IForceApplicible forceApplicible))
            {
                var direction = other.gameObject.transform.position - enemyTransform.position;
                direction.y = 0;
                // The y offset is zeroed before normalizing, so a height difference never changes
                // push strength; e.g. an offset of (0,3,4) becomes (0,0,8) with force 8.
                forceApplicible.AddExternalForce(direction.normalized * force,Vector3.zero);
            }
        }
    }
}
