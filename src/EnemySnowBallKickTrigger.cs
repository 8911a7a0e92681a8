/*
 * Trigger that kicks snowballs entering it along this object's forward with the configured force.
 * It marks each ball as enemy-owned and gives it a burst condition based on whether the enemy is
 * angry.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EnemySnowBallKickTrigger : MonoBehaviour
    {
        [SerializeField] float force = 12.0f;
        int snowBallLayer;
        [Inject] IEnemyAngry enemyAngry;
        class EnemyDamageOwner : IDamageOwner
        {
            DamageOwner IDamageOwner.Owner => DamageOwner.Enemy;
        }
        EnemyDamageOwner damageOwner = new EnemyDamageOwner();
        void Awake()
        {
            // The layer index is looked up once by name; NameToLayer returns -1 for an unknown
            // layer, which no collider's layer can match.
            snowBallLayer = LayerMask.NameToLayer("SnowBall");
        }
        void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.layer != snowBallLayer)
            {
                return;
            }
            var ball = collider.GetComponent<SnowBall>();
            // Example: force 12 gives a kick vector of length 12 along forward.
            Vector3 direction = transform.forward * force;
            var condition = new SnowBallBurstCondition(enemyAngry.IsAngry, 1f);
            ball.Condition.SetBurstCondition(condition);
            ball.Condition.SetDamageOwner(damageOwner);
            ball.Kick(direction);
        }
    }
}
