/*
 * Applies damage and horizontal knockback to overlapping snowballs that are in the Playable move
 * state. The same check runs on trigger enter and on every stay step, so a snowball that stays
 * inside is hit repeatedly.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class BossEnemyBodySnowBallPlayableBreaker : MonoBehaviour
    {

        [SerializeField] private DamageLayer damageLayer = DamageLayer.SnowBall;
        [SerializeField] private float damageAmount = 1;
        [SerializeField] private float knockBackPower = 10;
        void Start()
        {
        }

        private void OnTriggerEnter(Collider other)
        {
            ExecuteHitReaction(other);
        }

        private void OnTriggerStay(Collider other)
        {
            ExecuteHitReaction(other);
        }

        private void ExecuteHitReaction(Collider other)
        {
            // The collider's object must carry both a damage receiver and a SnowBall; if either is
            // missing, it is skipped.
            if (!other.gameObject.TryGetComponent<IDamageApplicable>(out var damageApplicable))
            {
                return;
            }
      
            if (!other.gameObject.TryGetComponent<SnowBall>(out var snowBall))
            {
                return;
            }

            //Playable以外はダメージを受けない
            if (snowBall.Condition.MoveState != SnowBallMovementState.Playable)
            {
                return;
            }

            Vector3 direction = other.transform.position - transform.position;
            direction.y = 0;
            // Knockback is horizontal and points away from this object; e.g. an offset of (0,2,5)
            // with power 10 becomes (0,0,10).
            Vector3 power = direction.normalized * knockBackPower;
            var detectDamage = new EnemyDetectDamage(damageAmount, power, damageLayer);
            damageApplicable.ApplyDamage(detectDamage);
        }
    }
}
