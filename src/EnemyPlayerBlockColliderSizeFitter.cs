/*
 * On Start, copies the trigger capsule's axis and center onto this object's own CapsuleCollider
 * and scales height and radius to 80%, so height 2 and radius 0.5 become 1.6 and 0.4.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyPlayerBlockColliderSizeFitter : MonoBehaviour
    {
        [SerializeField] private CapsuleCollider bodyTriggerCollider;

        private void Start()
        {
            var blockCollider = GetComponent<CapsuleCollider>();
            
            blockCollider.direction = bodyTriggerCollider.direction;
            blockCollider.center = bodyTriggerCollider.center;
            blockCollider.height = bodyTriggerCollider.height * 0.8f;
            blockCollider.radius = bodyTriggerCollider.radius * 0.8f;
        }
    }
}
